using Newtonsoft.Json;
using System.Collections.Generic;

namespace mercApp.core.actions {
	public sealed class StartBattle : AbstractUpdate<GetBattleInfo.Result> {
		public StartBattle(int _sectorID, Dictionary<string, int> _units, Dictionary<string, int> _positions, List<string> _boosters)
			: base("startBattle") {
			// Same params layout as SetTownDefense plus sectorID, sent as one JSON string.
			AddField("params", JsonConvert.SerializeObject(new {
				sectorID = _sectorID,
				units = _units,
				positions = _positions,
				boosters = _boosters
			}));
		}
	}
}
