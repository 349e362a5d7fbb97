/*
 * Sets one named user field to a string value on the server.
 */
namespace mercApp.core.actions {
	public sealed class ModifyUser : AbstractUpdate<DefaultResult> {
		public ModifyUser(string param, string value)
			: base("modifyUser") {
			AddField("field", param);
			AddField("value", value);
		}
	}
}
