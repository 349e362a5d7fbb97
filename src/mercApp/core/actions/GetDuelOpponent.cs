/*
 * Fetches the current duel: the opponent's profile, units, wares and skin, and a battle end time
 * that may be null.
 */
using System;
using System.Collections.Generic;
using mercApp.models.profiles;
using mercApp.models.types;

namespace mercApp.core.actions {
	public class GetDuelOpponent : AbstractUpdate<GetDuelOpponent.Result> {
		
		public sealed class Duel {
			public IUserProfile opponent;
			public Dictionary<string, int> units;
			public Ware wares;
			public string skin;
			public DateTime? dtBattleEnd;
		}		
		
		public sealed class Result : DefaultResult {
			public Duel duel;
		}		
		
		public GetDuelOpponent() : base("getDuelOpponent") {}
		
	}
}
