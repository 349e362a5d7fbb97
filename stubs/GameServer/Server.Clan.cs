// Stands in for the game server's clan actions: the user's own clan in State["group"], the other clans of data/others.json
// (their members are its users) to find and apply to.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer {

	public partial class Server {
		int _applied;   // the clan the user has applied to; its boss accepts by the next refresh or clan search

		partial void ClanHandlers() {
			Handlers["createGroup"] = (q, r) => {
				var g = (JObject)r["group"];
				r.Remove("group");
				if (State["group"] != null) { r["error"] = true; r["msg"] = "already in a clan"; return; }
				g["name"] = q.Fields["name"]; g["tag"] = q.Fields["tag"]; g["profileText"] = q.Fields["profileText"];
				g["bossName"] = State["user"]["name"];
				Join(g, true);
			};
			Handlers["getGroup"] = (q, r) => {
				var g = Clans().FirstOrDefault(x => (string)x["groupID"] == q.Fields["groupID"]);
				if (g == null) { Refuse(r, "No such clan."); return; }
				r["group"] = g.DeepClone();
				r["group"]["applying"] = _applied == (int)g["groupID"];
			};
			Handlers["searchGroups"] = (q, r) => r["groups"] = new JArray(Clans().Where(g => Named(g, q)).Select(g => {
				var p = ClanProfile(g);
				p["score"] = g["rankPoints"];
				return p;
			}));
			Handlers["addApplication"] = (q, r) => _applied = int.Parse(q.Fields["groupID"]);
			Handlers["cancelApplication"] = (q, r) => _applied = 0;
			foreach (var sync in new[] { "refresh", "searchGroups" }) {
				Handlers.TryGetValue(sync, out var h);
				Handlers[sync] = (q, r) => {
					h?.Invoke(q, r);
					if (_applied == 0 || State["group"] != null) return;
					var g = Join(Clans().First(x => (int)x["groupID"] == _applied), false);
					q.Events.Add(new JObject { ["$type"] = "groupJoinedEvent", ["tag"] = g["tag"], ["name"] = g["name"] });
					_applied = 0;
				};
			}
			Handlers["markApplicationsRead"] = (q, r) => Clan(r, g => g["numUnreadApplications"] = 0);
			Handlers["modifyGroup"] = (q, r) => Clan(r, g => g[q.Fields["field"]] = q.Fields["field"] == "searching" ? q.Fields["value"] == "1" : q.Fields["value"]);
			Handlers["addMember"] = (q, r) => Clan(r, g => {
				var a = g["applicants"].First(x => (string)x["userID"] == q.Fields["userID"]);
				a.Remove();
				g["members"][q.Fields["userID"]] = new JObject { ["userID"] = a["userID"], ["name"] = a["name"], ["image"] = a["image"], ["rank"] = a["rank"], ["boss"] = false, ["online"] = false, ["applicant"] = false };
				((JArray)g["groupMapStats"]["members"]).Add(Stats(a["userID"]));
			});
			Handlers["rejectApplication"] = (q, r) => Clan(r, g => g["applicants"].First(x => (string)x["userID"] == q.Fields["userID"]).Remove());
			Handlers["removeMember"] = (q, r) => Clan(r, g => {
				g["members"][q.Fields["userID"]].Parent.Remove();
				g["groupMapStats"]["members"].First(x => (string)x["userID"] == q.Fields["userID"]).Remove();
			});
			Handlers["leaveGroup"] = Handlers["deleteGroup"] = (q, r) => {
				State["group"] = null;
				Change("user")["group"] = null;
			};
		}

		// Changes the user's clan, or refuses when the user has none.
		void Clan(JObject r, System.Action<JObject> change) {
			if (State["group"] == null) { r["error"] = true; r["msg"] = "no clan"; return; }
			change(Change("group"));
			State["group"]["numMembers"] = ((JObject)State["group"]["members"]).Count;
		}

		// The other clans, each with its members (the users of its groupID), boss and number, and the user's own clan.
		IEnumerable<JObject> Clans() {
			var own = State["group"];
			var others = ((JArray)State["others"]["groups"]).Cast<JObject>().Where(g => own == null || (int)g["groupID"] != (int)own["groupID"]).Select(g => {
				g = (JObject)g.DeepClone();
				var members = Users().Where(u => (int?)u["groupID"] == (int)g["groupID"]).ToList();
				g["members"] = new JObject(members.Select(u => new JProperty((string)u["userID"], new JObject { ["userID"] = u["userID"], ["name"] = u["name"],
					["image"] = u["image"], ["rank"] = u["rank"], ["boss"] = (int)u["userID"] == (int)g["bossID"], ["online"] = false, ["applicant"] = false })));
				g["bossName"] = members.First(u => (int)u["userID"] == (int)g["bossID"])["name"];
				g["numMembers"] = members.Count;
				return g;
			});
			return own == null ? others : others.Append(own);
		}

		static JObject ClanProfile(JToken g) {
			return new JObject { ["groupID"] = g["groupID"], ["name"] = g["name"], ["tag"] = g["tag"], ["image"] = g["image"], ["bossName"] = g["bossName"], ["numMembers"] = g["numMembers"] };
		}

		// A member's clan map stats: the user starts at none, the others have fought a little.
		JObject Stats(JToken userID) {
			int n = (int)userID == (int)State["user"]["userID"] ? 0 : 1;
			return new JObject { ["userID"] = userID, ["ops"] = n, ["killed"] = 10 * n, ["lost"] = 2 * n };
		}

		// Makes the clan the user's own, with the user as boss or member.
		JObject Join(JObject g, bool boss) {
			var u = State["user"];
			g["members"][(string)u["userID"]] = new JObject { ["userID"] = u["userID"], ["name"] = u["name"], ["image"] = u["image"], ["rank"] = u["rank"], ["boss"] = boss, ["online"] = true, ["applicant"] = false };
			g["numMembers"] = ((JObject)g["members"]).Count;
			g["version"] = 1; g["level"] = 1; g["numUnreadMessages"] = 0; g["userRights"] = boss ? 79 : 0;
			g["applicants"] = g["applicants"] ?? new JArray();
			g["numUnreadApplications"] = g["numUnreadApplications"] ?? 0;
			g["groupMapStats"] = new JObject { ["faction"] = "a", ["total"] = 100, ["start"] = "now",
				["members"] = new JArray(((JObject)g["members"]).Properties().Select(p => Stats(p.Value["userID"]))) };
			State["group"] = g;
			Change("user")["group"] = ClanProfile(g);
			return g;
		}
	}
}
