/*
 * An entry of a server answer's events list that acts when Fire is called.
 */
namespace mercApp.core.serverEvent {
	public interface IServerEvent {
		void Fire();
	}
}
