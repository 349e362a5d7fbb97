/*
 * Fetches one battle by ID. The nested classes mirror the reply: the two profiles, the winner, the
 * times, and a battle record with each team's units, boosters, positions and skin, plus loot and
 * per-turn data.
 */
using System.Collections.Generic;
using mercApp.models.profiles;
using mercApp.models.types;

namespace mercApp.core.actions {

	public sealed class GetBattleInfo : AbstractUpdate<GetBattleInfo.Result> {

		public sealed class BattleTeam {
			public Dictionary<string, int> startUnits;
			public Dictionary<string, int> endUnits;
			public List<string> boosters;
			public Dictionary<string, int> positions;
			public string skin;
		}
		
		public sealed class Battle {
			public BattleTeam attacker;
			public BattleTeam defender;
			public int medEvac;
			public Ware loot;
			/// <summary>
			/// Each turn maps string keys to lists of integer arrays.
			/// </summary>
			public List<Dictionary<string, List<int[]>>> turns;
		}
		
		public sealed class Result : DefaultResult {
			
			public int battleID;
			public int sectorID;
			public string winner;
			public IProfile attacker;
			public IProfile defender;
			public Battle battle;
			public System.DateTime dtStart;
			public System.DateTime dtEnd;
		}

		public GetBattleInfo(int battleID) : base("getBattleInfo") {
			AddField("battleID", battleID);
		}

	}

}
