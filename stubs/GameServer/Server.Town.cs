// Stands in for the game server's town actions: upgrades, research, recruiting, the job queue and collecting wares.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer {

	public partial class Server {
		static readonly string[] WARES = { "food", "buildingMat", "fuel", "ammo" };

		partial void TownHandlers() {
			Handlers["upgradeBuilding"] = (q, r) => StartBuilding(q, r, false);
			Handlers["buyAndStartBuilding"] = (q, r) => StartBuilding(q, r, true);
			Handlers["startResearch"] = (q, r) => StartResearch(q, r, false);
			Handlers["buyAndStartResearch"] = (q, r) => StartResearch(q, r, true);
			Handlers["recruitUnits"] = (q, r) => Recruit(q, r, false);
			Handlers["buyAndStartUnits"] = (q, r) => Recruit(q, r, true);
			// Finishing early costs what the client's NextEntry.GetCompletionCoins shows.
			Handlers["finishNext"] = (q, r) => {
				var n = State["town"]["next"][q.Fields["nextID"]];
				if (n == null) { Refuse(r, "No such job."); return; }
				double s = (((DateTime)n["dtEnd"]).ToUniversalTime() - DateTime.UtcNow).TotalSeconds;
				int coins = s <= 0 ? 0 : (int)Math.Max(1, Math.Floor(s <= 60000 ? 0.15 / 60 * s + 1 : 0.016 / 60 * s + 135));
				if (!Charge(coins, r)) return;
				n["dtEnd"] = "now-1";
				FinishDueJobs(q);
			};
			Handlers["cancelNext"] = (q, r) => {
				if (!((JObject)State["town"]["next"]).ContainsKey(q.Fields["nextID"])) { Refuse(r, "No such job."); return; }
				((JObject)Change("town")["next"]).Remove(q.Fields["nextID"]);
			};
			// The building's wares go to the town's stock, up to its storage; a collection advances the collection quests.
			Handlers["transferWares"] = (q, r) => {
				var b = State["wares"]["buildings"][q.Fields["type"]];
				if (b == null) { Refuse(r, "No wares to collect."); return; }
				string res = (string)State["con"]["buildings"][q.Fields["type"]]["resource"];
				var wares = Change("town")["wares"];
				wares[res] = Math.Min((int)State["town"]["maxWares"][res], (int)wares[res] + (int)b["wares"]);
				b["wares"] = 0;
				Advance(q, "collect");
			};
		}

		void StartBuilding(Request q, JObject r, bool buy) {
			string type = q.Fields["type"];
			var b = State["town"]["buildings"][type];
			if (b == null || Running("building", type) != null) { Refuse(r, "The building cannot be upgraded now."); return; }
			// As the client's Town.GetJobCoins: 10 coins more once two building jobs are queued.
			int jobCoins = ((JObject)State["town"]["next"]).PropertyValues().Count(n => (string)n["clazz"] == "building") >= 2 ? 10 : 0;
			if (Pay(b["upgradeCosts"], buy, r, jobCoins)) AddNext("building", type, (int)b["level"] + 1, (int)b["upgradeDuration"]);
		}

		void StartResearch(Request q, JObject r, bool buy) {
			string type = q.Fields["type"];
			var con = State["con"]["research"][type];
			int level = (int?)State["town"]["research"][type] ?? 0;
			if (con == null || level >= con["costs"].Count() || Running("research", null) != null) { Refuse(r, "The research cannot be started now."); return; }
			if (Pay(con["costs"][level], buy, r)) AddNext("research", type, level + 1, (int)con["duration"][level]);
		}

		// Recruits the class's first unit; a running job of that unit takes the new ones at its end.
		void Recruit(Request q, JObject r, bool buy) {
			string clazz = q.Fields["class"];
			int num = int.Parse(q.Fields["num"]);
			var town = State["town"];
			var unit = ((JObject)State["con"]["units"]).Properties().Select(p => p.Value).First(u => (string)u["clazz"] == clazz);
			int left = (int)town["recruitableUnits"][clazz], duration = (int)unit["duration"];
			if (num <= 0 || num > left) { Refuse(r, "That many units cannot be recruited."); return; }
			if (!Pay(new JObject(WARES.Select(w => new JProperty(w, (int)unit["costs"][w] * num))), buy, r)) return;
			town["recruitableUnits"][clazz] = left - num;
			string nextClass = clazz == "battle" ? "unitBattle" : "unitDefense", type = (string)unit["type"];
			var running = Running(nextClass, type);
			if (running == null) { AddNext(nextClass, type, num, duration * num); return; }
			running["num"] = (int)running["num"] + num;
			running["dtEnd"] = "now+" + (int)((((DateTime)running["dtEnd"]).ToUniversalTime() - DateTime.UtcNow).TotalSeconds + duration * num);
		}

		// Takes the cost from the town's wares; short wares refuse, or with buy are paid in coins: one per started 10 missing
		// (plus the job coins).
		bool Pay(JToken cost, bool buy, JObject r, int jobCoins = 0) {
			var wares = Change("town")["wares"];
			int missing = WARES.Sum(w => Math.Max(0, (int)cost[w] - (int)wares[w]));
			if (missing > 0 && !buy) return Refuse(r, "Not enough wares.");
			if (!Charge((missing + 9) / 10 + jobCoins, r)) return false;
			foreach (var w in WARES) wares[w] = Math.Max(0, (int)wares[w] - (int)cost[w]);
			return true;
		}

		bool Charge(int coins, JObject r) {
			if ((int)State["user"]["coin"] < coins) return Refuse(r, "Not enough coins.");
			if (coins > 0) Change("user")["coin"] = (int)State["user"]["coin"] - coins;
			return true;
		}

		static bool Refuse(JObject r, string msg) {
			r["error"] = true;
			r["msg"] = msg;
			return false;
		}

		JToken Running(string clazz, string type) {
			return ((JObject)State["town"]["next"]).PropertyValues().FirstOrDefault(n => (string)n["clazz"] == clazz && (type == null || (string)n["type"] == type));
		}

		void AddNext(string clazz, string type, int num, int seconds) {
			var next = (JObject)Change("town")["next"];
			int id = next.Properties().Select(p => int.Parse(p.Name)).DefaultIfEmpty(0).Max() + 1;
			next[id.ToString()] = new JObject { ["nextID"] = id, ["clazz"] = clazz, ["type"] = type, ["num"] = num, ["dtStart"] = "now", ["dtEnd"] = "now+" + seconds };
		}
	}
}
