/*
 * Adds nothing to Result; it holds only the shared timing and error fields.
 */
namespace mercApp.core.actions {
	public class DefaultResult : Result {}
}
