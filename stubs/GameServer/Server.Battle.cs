// Stands in for the game server's battles: the user's attacks, fought by one plain rule; the battles of State["battles"]
// (data/battles.json and the attacks) that getBattles lists and getBattleInfo finds; the town defense.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer {
	public partial class Server {
		// The client's unit orders (Constants.battleUnits, defenseUnits): a turn's shots name units by these indices.
		static readonly string[] BATTLE_UNITS = { "trooper", "engineer", "support", "assault", "recon", "specops" },
			DEFENSE_UNITS = { "trooper2", "gunner", "support2", "assault2", "sniper", "response" };

		partial void BattleHandlers() {
			Handlers["getBattleInfo"] = (q, r) => {
				var battle = State["battles"][q.Fields.GetValueOrDefault("battleID", "")];
				if (battle == null) { r["error"] = true; r["msg"] = "unknown battle"; return; }
				r["battleID"] = int.Parse(q.Fields["battleID"]);
				r.Merge(battle.DeepClone());
			};
			// Newest first, each as the user saw it: role, result and the other side.
			Handlers["getBattles"] = (q, r) => r["battles"] = new JArray(((JObject)State["battles"]).Properties().OrderByDescending(p => (DateTime)p.Value["dtStart"]).Select(p => {
				bool attacker = (int?)p.Value["attacker"]["userID"] == (int)State["user"]["userID"];
				string winner = (string)p.Value["winner"];
				return new JObject { ["battleID"] = int.Parse(p.Name), ["dtEnd"] = p.Value["dtEnd"], ["role"] = attacker ? "attacker" : "defender",
					["result"] = winner == "none" ? "none" : (winner == "attacker") == attacker ? "win" : "lose", ["isClan"] = (int)p.Value["sectorID"] == 100,
					["opponent"] = p.Value[attacker ? "defender" : "attacker"] };
			}));
			Handlers["setTownDefense"] = (q, r) => {
				var p = JObject.Parse(q.Fields["params"]);
				var town = Change("town");
				town["defenseUnits"] = p["units"];
				town["defensePositions"] = p["positions"];
				town["defenseBoosters"] = p["boosters"];
			};
			// The attack on a sector (its units), the clan sector (100: the clan map's units) or the duel (500: the duel's
			// units), with the units, positions and boosters sent. The side with more units wins; each side loses of each
			// unit its share of the other side's strength (n * other / (attackers + defenders)), the loser all. The answer
			// is the battle still running (winner "none"): the next refresh ends it (EndBattles). Each booster used loses
			// a charge.
			Handlers["startBattle"] = (q, r) => {
				var p = JObject.Parse(q.Fields.GetValueOrDefault("params", "{}"));
				int sectorID = (int)p["sectorID"];
				var units = (JObject)p["units"];
				var user = State["user"];
				var duel = State.GetValueOrDefault("duel") ?? (JObject)Load("results/getDuelOpponent.json")["duel"];
				var sector = sectorID == 100 ? State["group"]?["groupMap"] : sectorID == 500 ? duel
					: State["map"]["sectors"].FirstOrDefault(s => (int)s["sectorID"] == sectorID);
				if (sector == null || Sum(units) == 0 || units.Properties().Any(u => (int)u.Value > ((int?)State["town"]["units"][u.Name] ?? 0))) {
					Refuse(r, sector == null ? "No such sector." : "Not enough units.");
					return;
				}
				var defenders = new JObject(((JObject)sector["units"]).Properties().Where(u => (int)u.Value > 0));
				int a = Sum(units), d = Sum(defenders);
				bool won = a > d;
				JObject Left(JObject side, int other, bool all) =>
					new JObject(side.Properties().Select(u => new JProperty(u.Name, all ? 0 : (int)u.Value - (int)u.Value * other / (a + d))));
				var attackerEnd = Left(units, d, !won);
				var defenderEnd = Left(defenders, a, won);
				// One turn: the first unit of each side shoots the other side's losses.
				JArray Shots(JObject side, JObject end, string[] types, int shooter) => new JArray(side.Properties().Where(u => (int)u.Value > (int)end[u.Name])
					.Select(u => new JArray(shooter, Array.IndexOf(types, u.Name), (int)u.Value - (int)end[u.Name])));
				var turn = new JObject { ["a"] = Shots(defenders, defenderEnd, DEFENSE_UNITS, Array.IndexOf(BATTLE_UNITS, units.Properties().First().Name)),
					["d"] = Shots(units, attackerEnd, BATTLE_UNITS, Array.IndexOf(DEFENSE_UNITS, defenders.Properties().FirstOrDefault()?.Name)) };
				var boosters = (JObject)Change("user")["boosterItems"];
				foreach (var b in p["boosters"] ?? new JArray())
					if ((int?)boosters[(string)b] > 0) boosters[(string)b] = (int)boosters[(string)b] - 1;
				// The loot is what the client shows: the duel's wares, or the first battle unit's costs per defender, by half
				// for a sector (Map.GetSectorLoot), by 0.4 for the clan sector (Group.GroupMap.GetLoot).
				var costs = State["con"]["units"][BATTLE_UNITS[0]]["costs"];
				var loot = sectorID == 500 ? duel["wares"] : new JObject(WARES.Select(w => new JProperty(w, (int)Math.Round((int)costs[w] * d * (sectorID == 100 ? 0.4 : 0.5)))));
				int lost = a - Sum(attackerEnd);
				bool medEvac = p["boosters"]?.Any(b => (string)b == "medEvac") == true;
				var battle = new JObject { ["sectorID"] = sectorID, ["winner"] = "none", ["dtStart"] = "now", ["dtEnd"] = "now", ["iteration"] = user["iteration"],
					["attacker"] = Me(), ["defender"] = sectorID == 500 ? duel["opponent"] : new JObject { ["$type"] = "npc", ["faction"] = "rebels" },
					["battle"] = new JObject {
						["attacker"] = new JObject { ["startUnits"] = units, ["endUnits"] = attackerEnd, ["boosters"] = p["boosters"] ?? new JArray(), ["positions"] = p["positions"],
							["skin"] = ((JObject)user["skinItems"]).Properties().FirstOrDefault(s => (bool)s.Value)?.Name ?? "LPH" },
						["defender"] = new JObject { ["startUnits"] = defenders, ["endUnits"] = defenderEnd, ["boosters"] = new JArray(),
							["positions"] = new JObject(defenders.Properties().Select((u, i) => new JProperty(u.Name, i))), ["skin"] = sector["skin"] ?? "LPH" },
						["medEvac"] = medEvac ? (int)Math.Ceiling(lost * (double)State["con"]["boosterItems"]["medEvac"]["effects"]["medEvac"]) : 0,
						["loot"] = won ? loot.DeepClone() : null, ["turns"] = new JArray(turn) } };
				Resolve(battle);
				var battles = (JObject)State["battles"];
				int id = battles.Properties().Select(x => int.Parse(x.Name)).DefaultIfEmpty(0).Max() + 1;
				battles[id.ToString()] = battle;
				r.Merge(battle.DeepClone());
				r["battleID"] = id;
			};
		}

		static int Sum(JToken units) {
			return ((JObject)units).Properties().Sum(u => (int)u.Value);
		}

		// Ends the user's attacks whose dtEnd has passed: the winner, the town's losses (less those evacuated) and loot,
		// rank points for the defenders killed, the sector liberated or its defenders' losses gone, and the events.
		void EndBattles(Request q) {
			var user = State["user"];
			foreach (var b in ((JObject)State["battles"]).PropertyValues().Where(b => (string)b["winner"] == "none"
				&& (int?)b["attacker"]["userID"] == (int)user["userID"] && ((DateTime)b["dtEnd"]).ToUniversalTime() <= DateTime.UtcNow).ToList()) {
				var fight = b["battle"];
				var attacker = (JObject)fight["attacker"];
				var defender = (JObject)fight["defender"];
				int sectorID = (int)b["sectorID"], killed = Sum(defender["startUnits"]) - Sum(defender["endUnits"]);
				bool won = Sum(defender["endUnits"]) == 0;
				b["winner"] = won ? "attacker" : "defender";
				var town = Change("town");
				foreach (var u in ((JObject)attacker["startUnits"]).Properties())
					town["units"][u.Name] = (int)town["units"][u.Name] - (int)u.Value + (int)attacker["endUnits"][u.Name];
				var first = ((JObject)attacker["startUnits"]).Properties().First().Name;
				town["units"][first] = (int)town["units"][first] + (int)fight["medEvac"];
				if (won) foreach (var w in WARES) town["wares"][w] = Math.Min((int)town["maxWares"][w], (int)town["wares"][w] + (int)fight["loot"][w]);
				q.Events.Add(new JObject { ["$type"] = "battleEndEvent", ["battleEnd"] = new JObject { ["isWinner"] = won, ["loot"] = fight["loot"], ["medEvac"] = fight["medEvac"] } });
				if (sectorID == 100 && State["group"] != null) EndClanBattle(q, b, won, killed);
				else if (sectorID != 500) {
					var sector = State["map"]["sectors"].First(s => (int)s["sectorID"] == sectorID);
					if (won) sector["dtLiberation"] = "now+86400"; else sector["units"] = defender["endUnits"].DeepClone();
					Change("map");
					if (won && State["map"]["sectors"].All(s => s["dtLiberation"] != null)) ClearMap(q);
				}
				if (won) Advance(q, sectorID == 500 ? "pvp" : "pve");
				RankPoints(q, killed);
			}
		}

		// The region's last sector is won: its stats from the region's battles, then the next region, whose sectors
		// each get a new opponent.
		void ClearMap(Request q) {
			var user = Change("user");
			var mine = ((JObject)State["battles"]).PropertyValues().Where(b => (int?)b["iteration"] == (int)user["iteration"] && (int)b["sectorID"] < 100).ToList();
			int Lost(string side) => mine.Sum(b => Sum(b["battle"][side]["startUnits"]) - Sum(b["battle"][side]["endUnits"]));
			q.Events.Add(new JObject { ["$type"] = "clearMapEvent", ["townMapStats"] = new JObject { ["iteration"] = user["iteration"],
				["killed"] = Lost("defender"), ["lost"] = Lost("attacker"), ["ops"] = mine.Count,
				["duration"] = (int)(DateTime.UtcNow - mine.Min(b => ((DateTime)b["dtStart"]).ToUniversalTime())).TotalSeconds,
				["rewards"] = new JObject(WARES.Select(w => new JProperty(w, mine.Sum(b => (int?)(b["battle"]["loot"] as JObject)?[w] ?? 0)))) } });
			user["iteration"] = (int)user["iteration"] + 1;
			foreach (JObject s in State["map"]["sectors"]) { s.Remove("dtLiberation"); s["units"] = NewOpponent(s["units"]); }
		}

		// The clan map keeps the user's ops, kills and losses; won, it is cleared (an event) and starts again with a new opponent.
		void EndClanBattle(Request q, JToken b, bool won, int killed) {
			var g = Change("group");
			var stats = g["groupMapStats"];
			var me = stats["members"].First(m => (int)m["userID"] == (int)State["user"]["userID"]);
			me["ops"] = (int)me["ops"] + 1;
			me["killed"] = (int)me["killed"] + killed;
			me["lost"] = (int)me["lost"] + Sum(b["battle"]["attacker"]["startUnits"]) - Sum(b["battle"]["attacker"]["endUnits"]);
			if (!won) { g["groupMap"]["units"] = b["battle"]["defender"]["endUnits"].DeepClone(); return; }
			q.Events.Add(new JObject { ["$type"] = "clearClanEvent", ["groupMapStats"] = stats.DeepClone(), ["mapEnd"] = "now" });
			g["groupMap"]["units"] = NewOpponent(g["groupMap"]["units"]);
			stats["start"] = "now";
		}

		// Rank points for the defenders killed; passing the next rank of con.ranks is a rank up (an event).
		void RankPoints(Request q, int killed) {
			var user = Change("user");
			user["rankPoints"] = (int)user["rankPoints"] + killed;
			int rank = State["con"]["ranks"].Count(x => (int)x <= (int)user["rankPoints"]);
			if (rank <= (int)user["rank"]) return;
			user["rank"] = rank;
			q.Events.Add(new JObject { ["$type"] = "rankUpEvent", ["newRank"] = rank });
		}
	}
}
