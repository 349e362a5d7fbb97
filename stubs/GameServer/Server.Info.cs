// Stands in for the game server's rankings, and for marking quests and achievements read.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer {
	public partial class Server {
		partial void InfoHandlers() {
			Handlers["markQuestsRead"] = (q, r) => Change("user")["numUnreadQuests"] = 0;
			Handlers["markAchievementsRead"] = (q, r) => Change("user")["numUnreadAchievements"] = 0;
			// The entries of data/rankings.json by type ("group..." lists clans); the own row is the user's or clan's entry.
			Handlers["getRanking"] = (q, r) => {
				string type = q.Fields.GetValueOrDefault("type", "battle");
				bool groups = type.StartsWith("group");
				string id = groups ? "groupID" : "userID", tag = groups ? "groupRank" : "userRank";
				var data = (JObject)Load("rankings.json");
				var list = ((JArray)data[groups ? "groups" : "users"]).Children<JObject>().ToList();
				var own = State[groups ? "group" : "user"];
				int mine = list.FindIndex(e => own != null && (int)e[id] == (int)own[id]);
				JObject Row(JObject e, int position) {
					var o = new JObject { ["$type"] = tag };
					o.Merge(e);
					o["position"] = position;
					return o;
				}
				r["type"] = type;
				r["ranking"] = new JArray(list.Select((e, i) => Row(e, i + 1)));
				r["player"] = mine >= 0 ? Row(list[mine], mine + 1) : Row(own == null ? new JObject { [id] = 0 }
					: new JObject { [id] = own[id], ["name"] = own["name"], ["image"] = own["image"], ["rank"] = own["rank"], ["tag"] = own["tag"] }, 0);
				if (type.EndsWith("of") || type.EndsWith("Hof")) {
					r["yearMonth"] = data["yearMonth"];
					r["yearMonthIndex"] = int.TryParse(q.Fields.GetValueOrDefault("yearMonthIndex"), out int month) ? month : 0;
				}
			};
		}
	}
}
