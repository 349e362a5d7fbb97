using Newtonsoft.Json;
using System.Collections.Generic;

namespace mercApp.core.actions {
	public class SetTownDefense : AbstractUpdate<GetBattleInfo.Result> {
		public SetTownDefense(Dictionary<string, int> _units, Dictionary<string, int> _positions, List<string> _boosters)
			: base("setTownDefense") {
			// All three collections are packed into one JSON string under params.
			AddField("params", JsonConvert.SerializeObject(new {
				units = _units,
				positions = _positions,
				boosters = _boosters
			}));
		}
	}
}
