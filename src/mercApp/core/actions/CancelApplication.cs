/*
 * Sends cancelApplication for a group ID given as number text.
 */
namespace mercApp.core.actions {
	public sealed class CancelApplication : AbstractUpdate<DefaultResult> {

		public CancelApplication(int groupID) : base("cancelApplication") {
			AddField("groupID", groupID);
		}

	}

}
