/*
 * Sets one named group field to a string value on the server.
 */
namespace mercApp.core.actions {
	public sealed class ModifyGroup : AbstractUpdate<DefaultResult> {
		public ModifyGroup(string param, string value)
			: base("modifyGroup") {
			AddField("field", param);
			AddField("value", value);
		}
	}
}
