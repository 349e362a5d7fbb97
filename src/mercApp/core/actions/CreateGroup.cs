/*
 * Sends createGroup with the given name, tag and profile text.
 */
namespace mercApp.core.actions {
	public sealed class CreateGroup : AbstractUpdate<DefaultResult> {
		
		public CreateGroup(string name, string tag, string profileText) : base("createGroup") {
			AddField("name", name);
			AddField("tag", tag);
			AddField("profileText", profileText);
		}

	}

}
