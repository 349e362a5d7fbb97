using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using Host;
using Xunit;

namespace mercApp.Tests {
	// One game per test process, started through the host's own builders against the server stand-in in process:
	// the game keeps static state (models, UiController), as it would in Unity.
	public static class Game {
		public static Server server;

		public static void Start() {
			if (server != null) return;
			server = new Server();
			server.Start();
			Environment.SetEnvironmentVariable("MERC_SERVER_URL", server.Url);
			Environment.SetEnvironmentVariable("MERC_DATA", Path.Combine(Path.GetTempPath(), "merc-tests-" + Guid.NewGuid().ToString("N")));
			Commands.Start();
		}

		// A host command, and the frames after it.
		public static string Run(string line) {
			Start();
			return Commands.Run(line);
		}

		public static string Screen() {
			Start();
			return Commands.Screen();
		}

		// The requests of that action that the server stand-in received after `since` requests.
		public static List<Request> Sent(string action, int since = 0) {
			return server.Requests.Skip(since).Where(r => r.Action == action).ToList();
		}

		// Closes the open dialog and those waiting behind it.
		public static void CloseDialogs() {
			while (Scenes.overlay.dialog.gameObject.activeSelf) Scenes.overlay.dialog.SlideOut();
		}

		// What the game and the server stand-in write to the console while run runs.
		public static string Log(Action run) {
			var console = Console.Out;
			var log = new StringWriter();
			Console.SetOut(log);
			try { run(); } finally { Console.SetOut(console); }
			return log.ToString();
		}

		public static int Count { get { return server.Requests.Count; } }

		// Copies those models of the server stand-in; the returned action puts them back (with a newer
		// version, so the client takes them) and refreshes. A model that the job took back to an older version
		// (a reset) is put back too, newer than the one the client may have cached.
		public static Action Keep(params string[] models) {
			Start();
			var saved = server.State.Where(kv => models.Contains(kv.Key) || kv.Value?["version"] != null)
				.ToDictionary(kv => kv.Key, kv => kv.Value?.DeepClone() as Newtonsoft.Json.Linq.JObject);
			return () => {
				lock (server.State) foreach (var kv in saved) {
					var now = server.State.GetValueOrDefault(kv.Key);
					int version = (int?)now?["version"] ?? 0, was = (int?)kv.Value?["version"] ?? 0;
					if (!models.Contains(kv.Key) && version >= was) continue;
					if (kv.Value?["version"] != null) kv.Value["version"] = Math.Max(version, was) + 1;
					server.State[kv.Key] = kv.Value;
				}
				Answer(new core.actions.Refresh());
			};
		}

		// Runs the action through the game's own request path and hands back its answer.
		public static T Answer<T>(core.actions.AbstractUpdate<T> action) where T : core.actions.Result {
			Start();
			T got = null;
			action.Run(r => got = r);
			Commands.RunFrames();
			Assert.NotNull(got);
			return got;
		}
	}
}
