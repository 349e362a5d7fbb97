/*
 * Each subclass names itself as T, so every event type gets its own static On event. Fire logs the
 * event and notifies subscribers only when any exist.
 */
using UnityEngine;

namespace mercApp.core.serverEvent {
	public abstract class ServerEvent <T> : IServerEvent where T : ServerEvent<T> {
		public delegate void OnServerEventDelegate(T e);
		public static event OnServerEventDelegate On;

		public void Fire() {
			if (On != null) {
				Debug.Log("fire event: " + GetType());
				On(this as T);
			}
		}
	}
}
