// Stands in for the game server's battles: the replays in data/battles.json, the town defense and booster purchases.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer {
	public partial class Server {
		partial void BattleHandlers() {
			Handlers["getBattleInfo"] = (q, r) => {
				var battle = (Load("battles.json") as JObject)?[q.Fields.GetValueOrDefault("battleID", "")];
				if (battle == null) { r["error"] = true; r["msg"] = "unknown battle"; return; }
				r["battleID"] = int.Parse(q.Fields["battleID"]);
				r.Merge(battle);
			};
			Handlers["setTownDefense"] = (q, r) => {
				var p = JObject.Parse(q.Fields["params"]);
				var town = Change("town");
				town["defensePositions"] = p["positions"];
				town["defenseBoosters"] = p["boosters"];
			};
			Handlers["buyBoosterItem"] = (q, r) => {
				var item = State["con"]["boosterItems"][q.Fields["type"]];
				int num = int.Parse(q.Fields["charges"]), coins = (int)item["coin"] * num;
				if ((int)State["user"]["coin"] < coins) { r["error"] = true; r["msg"] = "not enough coins"; return; }
				var user = Change("user");
				user["coin"] = (int)user["coin"] - coins;
				user["boosterItems"][q.Fields["type"]] = ((int?)user["boosterItems"][q.Fields["type"]] ?? 0) + num;
			};
		}
	}
}
