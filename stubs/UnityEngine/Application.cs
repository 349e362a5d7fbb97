// Stands in for Unity's environment statics: Application, SystemInfo, PlayerPrefs, Debug, Time, Screen,
// QualitySettings, Resources and Input, with the enums they use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum SystemLanguage { English = 10, French = 14, German = 15, Spanish = 34 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application {
		public static string persistentDataPath {
			get {
				// Unity gives a folder per platform, but here the path comes from MERC_DATA or a
				// data folder in the working directory, and it is created on each read.
				var p = Path.GetFullPath(Environment.GetEnvironmentVariable("MERC_DATA") ?? "data");
				Directory.CreateDirectory(p);
				return p;
			}
		}
		/// <summary>
		/// This is always Android, where Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string loadedLevelName { get { return EngineLoop.scene; } }
		public static AsyncOperation LoadLevelAsync(string levelName) {
			var op = new AsyncOperation { scene = levelName };
			EngineLoop.loads.Add(op);
			return op;
		}
		public static void Quit() { EngineLoop.quitRequested = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class SystemInfo {
		public static int systemMemorySize { get { return 2048; } }
		public static string deviceModel { get { return "Android stand-in"; } }
		public static string deviceUniqueIdentifier {
			get {
				var f = Path.Combine(Application.persistentDataPath, "device-id");
				// Unity derives this id from the device; here a random id is written to the data
				// folder once and read back afterwards.
				if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(f);
			}
		}
	}

	// Kept in playerprefs.json in the data folder; each value is prefixed with its kind (i, f, s).
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string file;

		static Dictionary<string, string> Prefs() {
			var f = Path.Combine(Application.persistentDataPath, "playerprefs.json");
			if (f != file) {
				file = f;
				prefs = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
			}
			return prefs;
		}
		static string Get(string key, char kind) { return Prefs().TryGetValue(key, out var v) && v[0] == kind ? v.Substring(1) : null; }
		/// <summary>
		/// Each set writes the whole file at once, where Unity keeps changes in memory until Save
		/// or quit.
		/// </summary>
		static void Set(string key, char kind, string value) { Prefs()[key] = kind + value; Save(); }

		public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs().Remove(key); Save(); }
		public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
		public static float GetFloat(string key, float defaultValue = 0) { var v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value); }
		public static void Save() { var p = Prefs(); File.WriteAllText(file, JsonSerializer.Serialize(p)); }
	}

	public static class Debug {
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Screen {
		public static float dpi { get { return 160; } }
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class QualitySettings {
		public static void SetQualityLevel(int index) { }
	}

	// Blank assets named after the path's last segment; LoadAll gives a fixed number of them, named "0", "1", ...
	public static class Resources {
		static readonly Dictionary<(Type, string), object> loaded = new Dictionary<(Type, string), object>();

		public static T Load<T>(string path) where T : Object {
			// Unity returns null for a missing asset; this always gives a blank one, cached per
			// type and path.
			if (!loaded.TryGetValue((typeof(T), path), out var o)) loaded[(typeof(T), path)] = o = Blank<T>(path.Substring(path.LastIndexOf('/') + 1));
			return (T)o;
		}
		public static T[] LoadAll<T>(string path) where T : Object {
			if (!loaded.TryGetValue((typeof(T[]), path), out var o)) {
				// Unity returns the folder's actual assets; this always gives 40 blanks.
				var a = new T[40];
				for (int i = 0; i < a.Length; i++) a[i] = Blank<T>(i.ToString());
				loaded[(typeof(T[]), path)] = o = a;
			}
			return (T[])((T[])o).Clone();
		}
		static T Blank<T>(string name) where T : Object {
			var o = (T)Activator.CreateInstance(typeof(T), true);
			o.name = name;
			return o;
		}
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum KeyCode { None = 0, Return = 13 }
	public enum TouchScreenKeyboardType { Default = 0, NumberPad = 4, EmailAddress = 7 }

	public struct Touch {
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input {
		public static int touchCount { get { return EngineLoop.touches.Count; } }
		public static Touch GetTouch(int index) { return EngineLoop.touches[index]; }
		public static Vector3 mousePosition { get { return touchCount > 0 ? EngineLoop.touches[0].position : Vector2.zero; } }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetKey(KeyCode key) { return false; }
	}
}
