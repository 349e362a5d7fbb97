/*
 * Server event that carries the type string of a research.
 */
using mercApp.models;

namespace mercApp.core.serverEvent {
	public class UnlockResearchEvent : ServerEvent<UnlockResearchEvent> {
		public string type;
	}
}
