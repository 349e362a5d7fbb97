/*
 * Server event that announces a battle start with its battle ID and end time.
 */
using mercApp.models;
using mercApp.models.types;
using System;

namespace mercApp.core.serverEvent {
	public class BattleStartEvent : ServerEvent<BattleStartEvent> {
		public BattleStart battleStart;

		public class BattleStart {
			public int battleID;
			public DateTime dtEnd;
		}
	}
}
