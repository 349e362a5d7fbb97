/*
 * Sends changeDuelOpponent; the reply is read as a GetDuelOpponent result.
 */
namespace mercApp.core.actions {
	public class ChangeDuelOpponent : AbstractUpdate<GetDuelOpponent.Result> {
		
		public ChangeDuelOpponent() : base("changeDuelOpponent") {}
		
	}

}
