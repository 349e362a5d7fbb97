using System.Collections.Generic;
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
	}
}
