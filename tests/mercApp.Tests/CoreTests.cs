using System;
using System.Collections.Generic;
using Host;
using mercApp.core;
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
	
		[Fact]
		public void TimersTickTowardsTheirEndAndStopWhenDeregistered() {
			Game.Start();
			var delta = App.serverTimeDelta;
			var ticks = new List<double>();
			var ended = 0;
			try {
				TimerController.RegisterTimer(App.ServerNow.AddSeconds(3), s => ticks.Add(s), 1, () => ended++);
				Commands.RunFrames(null, 2);
				Assert.Empty(ticks);
				App.serverTimeDelta += TimeSpan.FromSeconds(1.5);
				Commands.RunFrames(null, 2);
				Assert.Equal(new[] { 2.0 }, ticks);
				App.serverTimeDelta += TimeSpan.FromSeconds(2);
				Commands.RunFrames(null, 2);
				Assert.Equal(new[] { 2.0, 1, 0 }, ticks);
				Assert.Equal(1, ended);

				var timer = TimerController.RegisterTimer(App.ServerNow.AddSeconds(1), () => ended++);
				TimerController.DeregisterTimer(timer);
				App.serverTimeDelta += TimeSpan.FromSeconds(2);
				Commands.RunFrames(null, 2);
				Assert.Equal(1, ended);

				// An end already past fires on the next frame.
				TimerController.RegisterTimer(App.ServerNow.AddSeconds(-5), () => ended++);
				Assert.Equal(1, ended);
				Commands.RunFrames(null, 1);
				Assert.Equal(2, ended);
			} finally {
				App.serverTimeDelta = delta;
			}
		}
	}
}
