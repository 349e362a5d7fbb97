/*
 * Starts a battle in a sector by packing sector ID, units, positions and boosters into one JSON
 * params field, answered with GetBattleInfo's result.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace mercApp.core.actions {
	public sealed class StartBattle : AbstractUpdate<GetBattleInfo.Result> {
		public StartBattle(int sectorID, Dictionary<string, int> units, Dictionary<string, int> positions, List<string> boosters)
			: base("startBattle") {
			AddField("params", JsonConvert.SerializeObject(new {
				sectorID = sectorID,
				units = units,
				positions = positions,
				boosters = boosters
			}));
		}
	}
}
