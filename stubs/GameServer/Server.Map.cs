// Stands in for the game server's map and duel actions: plain changes of the state that let the client's jobs show.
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
			// The duel of data/results/getDuelOpponent.json until a change of opponent keeps another in State["duel"]: the
			// next of the other users after the current opponent, defenders and wares by its rank. The change costs the
			// town's fuel production.
			Handlers["getDuelOpponent"] = (q, r) => { if (State.GetValueOrDefault("duel") != null) r["duel"] = State["duel"].DeepClone(); };
			Handlers["changeDuelOpponent"] = (q, r) => {
				if (!Pay(r, "fuel")) return;
				var users = Users().ToList();
				var now = State.GetValueOrDefault("duel") ?? Load("results/getDuelOpponent.json")["duel"];
				var next = users[(users.FindIndex(u => (int)u["userID"] == (int)now["opponent"]["userID"]) + 1) % users.Count];
				int rank = (int)next["rank"];
				State["duel"] = new JObject { ["opponent"] = Profile(next), ["units"] = new JObject { ["trooper2"] = 4 * rank, ["support2"] = 2 * rank },
					["wares"] = new JObject(WARES.Select(w => new JProperty(w, 100 * rank))), ["skin"] = "LPH" };
				r["duel"] = State["duel"].DeepClone();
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
