/*
 * Sends the town defense setup as one JSON params field holding units, positions and boosters, and
 * reuses GetBattleInfo's result type.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace mercApp.core.actions {
	public class SetTownDefense : AbstractUpdate<GetBattleInfo.Result> {
		public SetTownDefense(Dictionary<string, int> units, Dictionary<string, int> positions, List<string> boosters)
			: base("setTownDefense") {
			AddField("params", JsonConvert.SerializeObject(new {
				units = units,
				positions = positions,
				boosters = boosters
			}));
		}
	}
}
