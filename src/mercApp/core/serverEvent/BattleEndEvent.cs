/*
 * Server event that reports a battle's end: whether the player won, the loot, and medEvac.
 */
using mercApp.models;
using mercApp.models.types;

namespace mercApp.core.serverEvent {
	public class BattleEndEvent : ServerEvent<BattleEndEvent> {
		public BattleEndData battleEnd;

		public class BattleEndData {
			public bool isWinner;
			public Ware loot;
			public int medEvac;
		}
	}
}
