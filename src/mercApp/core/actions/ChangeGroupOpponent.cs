/*
 * Sends changeGroupOpponent with no extra fields and gets a DefaultResult reply.
 */
namespace mercApp.core.actions {
	public sealed class ChangeGroupOpponent : AbstractUpdate<DefaultResult> {

		public ChangeGroupOpponent() : base("changeGroupOpponent") {}

	}

}
