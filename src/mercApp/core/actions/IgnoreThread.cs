/*
 * Sets or clears the ignoring of one thread for the given identity.
 */
namespace mercApp.core.actions {
	internal class IgnoreThread : AbstractUpdate<DefaultResult> {
		public IgnoreThread(int threadID, string ignoreAs, bool doIgnore)
			: base("setIgnoreThread") {
			AddField("threadID", threadID);
			AddField("ignoreAs", ignoreAs);
			// The flag is sent as "1" or "0".
			AddField("ignoreThread", doIgnore? "1" : "0"); 
		}
	}
}
