/*
 * Sends changeOpponent for one sector, identified by sectorID.
 */
namespace mercApp.core.actions {
	public sealed class ChangeOpponent : AbstractUpdate<DefaultResult> {
		
		public ChangeOpponent(int sectorID) : base("changeOpponent") {
			AddField("sectorID", sectorID);
		}

	}

}
