using System;
using System.Collections.Generic;
using UnityEngine;

namespace mercApp.core {

	/// <summary>
	/// Countdowns against App.ServerNow, run on the game loop. Ticks fall on end - k * interval
	/// (k = ..., 1, 0) and get k * interval as the seconds left; the first one comes one step
	/// after registering. The end action follows the last tick. An end already past fires on the
	/// next frame.
	/// </summary>
	public class TimerController : MonoBehaviour {

		public sealed class Timer {
			internal DateTime end;
			internal double interval;
			internal int step;
			internal Action<double> onTick;
			internal Action onEnd;
			internal bool active = true;

			internal void Update(DateTime now) {
				// Ticks missed by a late frame are all delivered, oldest first.
				while (active && onTick != null && step >= 0 && end.AddSeconds(-step * interval) <= now) {
					step--;
					onTick((step + 1) * interval);
				}
				if (active && end <= now) {
					active = false;
					if (onEnd != null) {
						onEnd();
					}
				}
			}
		}

		private static TimerController _instance;

		private readonly List<Timer> _timers = new List<Timer>();

		private static TimerController Instance {
			get {
				if (_instance == null) {
					var go = new GameObject("TimerController");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<TimerController>();
				}
				return _instance;
			}
		}

		public static Timer RegisterTimer(DateTime end, Action onEnd) {
			return Add(new Timer { end = end, onEnd = onEnd });
		}

		public static Timer RegisterTimer(DateTime end, Action<double> onTick, double intervalSeconds = 1, Action onEnd = null) {
			double left = (end - App.ServerNow).TotalSeconds;
			return Add(new Timer {
				end = end, interval = intervalSeconds, onTick = onTick, onEnd = onEnd,
				step = (int)Math.Ceiling(left / intervalSeconds) - 1
			});
		}

		public static void DeregisterTimer(Timer timer) {
			if (timer != null) {
				timer.active = false;
			}
		}

		private static Timer Add(Timer timer) {
			Instance._timers.Add(timer);
			return timer;
		}

		private void Awake() {
			if (_instance == null) {
				_instance = this;
			}
		}

		private void Update() {
			DateTime now = App.ServerNow;
			// A copy, so callbacks may register and deregister timers; new ones start next frame.
			foreach (Timer timer in _timers.ToArray()) {
				timer.Update(now);
			}
			_timers.RemoveAll(t => !t.active);
		}
	}

}
