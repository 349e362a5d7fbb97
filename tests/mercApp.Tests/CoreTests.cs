using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using mercApp.core.actions;
using mercApp.core.serverEvent;
using mercApp.models.profiles;
using Newtonsoft.Json.Linq;
using Xunit;

namespace mercApp.Tests {
	public class CoreTests {
		[Fact]
		public void TypeTagsLandAsTheirClassesThroughTheActionsBinder() {
			Game.Start();
			var handler = Game.server.Handlers.GetValueOrDefault("getBattles");
			Game.server.Handlers["getBattles"] = (q, r) => {
				q.Events.Add(JObject.Parse("{'$type':'rankUpEvent','newRank':4}"));
				r["battles"] = JArray.Parse(
				"[{'battleID':1,'dtEnd':'2026-01-01T00:00:00Z','role':'attacker','result':'won','opponent':{'$type':'npc','name':'x','faction':'a'}}," +
				"{'battleID':2,'dtEnd':'2026-01-01T00:00:00Z','role':'defender','result':'lost','opponent':{'$type':'user','userID':7,'name':'Bob','rank':3}}]");
			};
			RankUpEvent got = null;
			ServerEvent<RankUpEvent>.OnServerEventDelegate on = e => got = e;
			RankUpEvent.On += on;
			try {
				var result = Game.Answer(new GetBattles());
				Assert.IsType<NpcProfile>(result.battles[0].opponent);
				Assert.Equal(7, Assert.IsType<UserProfile>(result.battles[1].opponent).userID);
				Assert.Equal(4, got.newRank);
			} finally {
				RankUpEvent.On -= on;
				if (handler == null) Game.server.Handlers.Remove("getBattles"); else Game.server.Handlers["getBattles"] = handler;
			}
		}

		// A refused request shows the server's msg; a failed one (500) and one answered with no JSON are
		// logged, and the game goes on.
		[Fact]
		public void RefusedFailedAndUnreadableAnswersShowOrLogTheirErrorAndTheGameGoesOn() {
			Game.Start();
			var console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try {
				Game.server.Handlers["getNews"] = (q, r) => { r["error"] = true; r["msg"] = "Not now."; };
				Game.Run("Window.Show news");
				Assert.Contains("dialog/txtText: Not now.", Game.Screen());
				Game.Run("Dialog.OnButton1Clicked");

				Game.server.Handlers["getNews"] = (q, r) => throw new InvalidOperationException("down");
				Game.Run("Window.Show messages");
				Game.Run("Window.Show news");
				Assert.Contains("http error - status = 500", log.ToString());

				// For one request, something else answers on the server's port, and not with JSON.
				Game.Run("Window.Show messages");
				var port = Game.server.Port;
				Game.server.Stop();
				var other = new HttpListener();
				other.Prefixes.Add(Game.server.Url);
				other.Start();
				other.BeginGetContext(a => {
					var c = other.EndGetContext(a);
					c.Response.OutputStream.Write(Encoding.UTF8.GetBytes("<html>busy</html>"));
					c.Response.Close();
				}, null);
				Game.Run("Window.Show news");
				other.Close();
				Game.server.Start(port);
				Assert.Contains("json error - ", log.ToString());
			} finally {
				Console.SetOut(console);
				Game.server.Handlers.Remove("getNews");
			}
			Game.Run("Window.Show messages");
			Game.Run("Window.Show news");
			Assert.Contains("news/_txtNews: New sectors are open for liberation.", Game.Screen());
			Assert.False(UnityEngine.EngineLoop.quitRequested);
			Game.Run("Window.Hide");
		}
	}
}
