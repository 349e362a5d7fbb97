/*
 * Fetches the battle list; each entry gives the battle ID, end time, role, result, a clan flag and
 * the opponent profile.
 */
using System.Collections.Generic;
using mercApp.models.profiles;
using mercApp.models.types;

namespace mercApp.core.actions {

	public class GetBattles : AbstractUpdate<GetBattles.Result> {

		public sealed class BattleEntry {
			public int battleID;
			public System.DateTime dtEnd;
			public string role;
			public string result;
			public bool isClan;
			public IProfile opponent;
		}

		public sealed class Result : DefaultResult {
			public List<BattleEntry> battles;
		}

		public GetBattles() : base("getBattles") {}

	}

}
