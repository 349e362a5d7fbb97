// Stands in for the game server's rankings, the user's quests and achievements, and marking them read.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer {
	public partial class Server {
		partial void InfoHandlers() {
			Handlers["markQuestsRead"] = (q, r) => Change("user")["numUnreadQuests"] = 0;
			Handlers["markAchievementsRead"] = (q, r) => Change("user")["numUnreadAchievements"] = 0;
			// The other users (with the user) or the clans (with the own clan), by the score of the type sent: "battle" and
			// "group" rank points, "liberation" the regions (iteration), a hall of fame the score of the month sent ("hof").
			Handlers["getRanking"] = (q, r) => {
				string type = q.Fields.GetValueOrDefault("type", "battle");
				bool groups = type.StartsWith("group"), hof = type.EndsWith("of") || type.EndsWith("Hof");
				int month = hof && int.TryParse(q.Fields.GetValueOrDefault("yearMonthIndex"), out int m) ? m : 0;
				string id = groups ? "groupID" : "userID";
				var own = State[groups ? "group" : "user"];
				JObject Row(JToken e, JObject p) {
					p.Remove("$type");
					p.AddFirst(new JProperty("$type", groups ? "groupRank" : "userRank"));
					p["score"] = hof ? (int?)e["hof"]?.ElementAtOrDefault(month) ?? 0 : (int?)e[type == "liberation" ? "iteration" : "rankPoints"] ?? 0;
					return p;
				}
				var rows = (groups ? Clans().Select(g => Row(g, ClanProfile(g))) : Users().Select(u => Row(u, Profile(u))).Append(Row(own, Me())))
					.OrderByDescending(p => (int)p["score"]).ToList();
				for (int i = 0; i < rows.Count; i++) rows[i]["position"] = i + 1;
				r["type"] = type;
				r["ranking"] = new JArray(rows);
				r["player"] = rows.FirstOrDefault(p => own != null && (int)p[id] == (int)own[id])?.DeepClone()
					?? new JObject { ["$type"] = groups ? "groupRank" : "userRank", [id] = 0, ["position"] = 0 };
				if (hof) {
					r["yearMonth"] = State["others"]["yearMonth"];
					r["yearMonthIndex"] = month;
				}
			};
		}

		// A won battle ("pve" against a sector or the clan sector, "pvp" in a duel) advances the battle achievements of that
		// subtype and the quests of an achievement; a collection ("collect") the quests of none. A reached stage or a
		// done quest is an event (and unread); a done quest starts again, a levelled one at its next level, which for a
		// quest of an achievement needs that achievement's next stage.
		void Advance(Request q, string what) {
			var user = Change("user");
			var con = State["con"];
			foreach (var a in ((JObject)user["achievements"]).PropertyValues()) {
				var c = con["achievements"][(string)a["acvID"]];
				if ((string)c["category"] != "battle" || (string)c["subtype"] != what) continue;
				a["progress"] = (int)a["progress"] + 1;
				if ((int)a["progress"] < (int)a["required"]) continue;
				a["stage"] = (int)a["stage"] + 1;
				a["required"] = c["stages"].ElementAtOrDefault((int)a["stage"]) ?? a["required"];
				a["dtDone"] = "now";
				user["numUnreadAchievements"] = (int)user["numUnreadAchievements"] + 1;
				q.Events.Add(new JObject { ["$type"] = "achievementEvent", ["achievement"] = new JObject { ["acvID"] = a["acvID"], ["stage"] = a["stage"] } });
			}
			foreach (var quest in ((JObject)user["quests"]).PropertyValues()) {
				var cq = con["quests"][(string)quest["questID"]];
				int acvID = (int)cq["acvID"];
				if (acvID > 0 ? (string)con["achievements"][acvID.ToString()]["subtype"] != what : what != "collect") continue;
				quest["progress"] = (int)quest["progress"] + 1;
				if ((int)quest["progress"] < (int)quest["required"]) continue;
				user["numUnreadQuests"] = (int)user["numUnreadQuests"] + 1;
				q.Events.Add(new JObject { ["$type"] = "questEvent", ["quest"] = quest.DeepClone() });
				if ((bool?)cq["isLevel"] != false) quest["level"] = (int)quest["level"] + 1;
				quest["progress"] = 0;
				if (acvID > 0) quest["required"] = con["achievements"][acvID.ToString()]["stages"].ElementAtOrDefault((int)quest["level"] - 1) ?? quest["required"];
			}
		}
	}
}
