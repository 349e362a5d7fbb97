/*
 * Checks the first start of the shared game, including the initApp request, the loaded level and
 * the resource bar, and the scheduled refresh, which sends the cached versions.
 */
using System.Linq;
using Host;
using mercApp.models;
using UnityEngine;
using Xunit;

namespace mercApp.Tests {
	public class StartTests {
		[Fact]
		public void TheGameStartsAndShowsTheTownsWaresAndCoins() {
			Game.Start();
			var init = Game.Sent("initApp").First();
			Assert.Equal("11", init.Fields["platform"]);
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, init.Fields["udid"]);
			Assert.Equal("-1", init.Fields["c"]);
			Assert.Equal("-1", init.Fields["i"]);
			Assert.Equal("Game", Application.loadedLevelName);
			// Both sides are compared as strings, since the server value is a JSON token.
			Assert.Equal(Game.server.State["user"]["coin"].ToString(), Models.user.coin.ToString());
			var screen = Game.Screen();
			Assert.Contains("ResourceBar/txtCoin: " + Models.user.coin, screen);
			Assert.Contains("ResourceBar/txtFood: " + core.Utilities.ShortNum(Models.town.wares.food), screen);
		}

		[Fact]
		public void TheRefreshIsScheduledAndSendsTheCachedVersions() {
			Game.Start();
			Assert.NotNull(App.refreshTimer);
			var since = Game.Count;
			// Moving the server clock forward by the auto-refresh interval makes the timer due;
			// RunFrames keeps running until a refresh has been sent.
			App.serverTimeDelta = App.serverTimeDelta.Add(App.REQUEST_AUTO_REFRESH_MINUTES);
			Commands.RunFrames(() => Game.Sent("refresh", since).Any());
			var refresh = Game.Sent("refresh", since).First();
			// The constants and texts went to their cache files, which the next start reads.
			Assert.Equal(Models.con.version.ToString(), refresh.Fields["c"]);
			Assert.Equal(Models.con.version, Constants.TryReadFromFile().version);
			Assert.Equal(Models.i18n.version, Localization.TryReadFromFile().version);
		}
	}
}
