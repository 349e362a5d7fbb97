/*
 * Server event with no payload, so firing it only notifies subscribers.
 */
namespace mercApp.core.serverEvent {
	public class HasBeenAttackedEvent : ServerEvent<HasBeenAttackedEvent> {}
}
