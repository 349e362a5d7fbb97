/*
 * Server event that carries the player's new rank number.
 */
namespace mercApp.core.serverEvent {
	public class RankUpEvent : ServerEvent<RankUpEvent> {
		public int newRank;
	}
}
