// Stands in for the game server's map, duel and attack actions: plain changes of the state that let the client's jobs show.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer {
	public partial class Server {
		partial void MapHandlers() {
			// A new opponent (four defenders more) costs the coins of con.game.sectorChangeCoins.
			Handlers["changeOpponent"] = (q, r) => {
				var sector = State["map"]["sectors"].FirstOrDefault(s => (string)s["sectorID"] == q.Fields.GetValueOrDefault("sectorID"));
				if (sector == null || !Pay(r, "coin")) return;
				sector["units"] = NewOpponent(sector["units"]);
				Change("map");
			};
			Handlers["changeGroupOpponent"] = (q, r) => {
				if (State["group"]?["groupMap"] == null) { r["error"] = true; r["msg"] = "no clan"; return; }
				if (!Pay(r, "coin")) return;
				State["group"]["groupMap"]["units"] = NewOpponent(State["group"]["groupMap"]["units"]);
				Change("group");
			};
			// The duel of data/results/getDuelOpponent.json until a change of opponent keeps the one of
			// data/results/changeDuelOpponent.json in State["duel"]; the change costs the town's fuel production.
			Handlers["getDuelOpponent"] = (q, r) => { if (State.GetValueOrDefault("duel") != null) r["duel"] = State["duel"].DeepClone(); };
			Handlers["changeDuelOpponent"] = (q, r) => { if (Pay(r, "fuel")) State["duel"] = (JObject)r["duel"].DeepClone(); };
			// The battle of data/results/startBattle.json, fought for the sector sent; each booster used loses a charge.
			Handlers["startBattle"] = (q, r) => {
				var p = JObject.Parse(q.Fields.GetValueOrDefault("params", "{}"));
				r["sectorID"] = p["sectorID"];
				var boosters = (JObject)State["user"]["boosterItems"];
				foreach (var b in p["boosters"] ?? new JArray())
					if ((int?)boosters[(string)b] > 0) boosters[(string)b] = (int)boosters[(string)b] - 1;
				Change("user");
			};
		}

		bool Pay(JObject r, string what) {
			var owner = what == "coin" ? State["user"] : State["town"]["wares"];
			int price = what == "coin" ? (int)State["con"]["game"]["sectorChangeCoins"] : (int)State["town"]["production"]["fuel"];
			if ((int)owner[what] < price) { r["error"] = true; r["msg"] = "not enough " + what; return false; }
			owner[what] = (int)owner[what] - price;
			Change(what == "coin" ? "user" : "town");
			return true;
		}

		static JObject NewOpponent(JToken units) {
			int n = ((JObject)units).Properties().Sum(p => (int)p.Value);
			return new JObject { ["assault2"] = n / 2 + 2, ["sniper"] = n - n / 2 + 2 };
		}
	}
}
