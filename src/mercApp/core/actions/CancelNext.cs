/*
 * Sends cancelNext with a nextID that the constructor converts to text itself.
 */
namespace mercApp.core.actions {
	public sealed class CancelNext : AbstractUpdate<DefaultResult> {
		
		public CancelNext(int nextID) : base("cancelNext") {
			AddField("nextID", nextID.ToString());
		}
		
	}

}
