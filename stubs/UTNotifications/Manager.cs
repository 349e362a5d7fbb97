// Stands in for the UTNotifications push library: Initialize registers this device under a generated id,
// handed out through OnSendRegistrationId to each handler once both are there.
using System;

namespace UTNotifications {
	public sealed class Manager {
		public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);

		public static Manager Instance { get; } = new Manager();
		private const string PROVIDER = "GooglePlay";
		private readonly string _registrationId = Guid.NewGuid().ToString("N");
		private OnSendRegistrationIdHandler _handlers;
		private bool _initialized;

		public event OnSendRegistrationIdHandler OnSendRegistrationId {
			add {
				_handlers += value;
				if (_initialized) value(PROVIDER, _registrationId);
			}
			remove { _handlers -= value; }
		}

		public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false) {
			_initialized = true;
			if (_handlers != null) _handlers(PROVIDER, _registrationId);
			return true;
		}

		public void SetNotificationsEnabled(bool enabled) { }
	}
}
