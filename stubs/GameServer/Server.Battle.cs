// Stands in for the game server's battles: the replays in data/battles.json, the town defense (booster purchases are the shop's).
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
		}
	}
}
