using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using mercApp;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The commands a scene's buttons and fields would deliver: `[path/]Component.Method [args]`, `[path/]Component.field = text`,
    // `press path`, `tap path`, `screen`; each is followed by frames until no request is open.
    public static class Commands
    {
        public static int openRequests;
        static bool _listening;

        public static void Listen()
        {
            if (_listening) return;
            _listening = true;
            App.OnStartRequest += () => openRequests++;
            App.OnEndRequest += () => openRequests--;
        }

        // Loads "LoadingScreen" and runs until the game has started: "Game" loaded and no request open.
        public static void Start()
        {
            Scenes.Register();
            EngineLoop.LoadScene("LoadingScreen");
            RunFrames(() => Application.loadedLevelName == "Game");
        }

        // Frames of 50 ms game time until no request is open (and done, if given), then a few more.
        public static void RunFrames(Func<bool> done = null, int extra = 5)
        {
            var until = DateTime.UtcNow.AddSeconds(60);
            while ((openRequests > 0 || (done != null && !done())) && !EngineLoop.quitRequested && DateTime.UtcNow < until)
                Frame();
            for (var i = 0; i < extra && !EngineLoop.quitRequested; i++)
                Frame();
        }

        static void Frame()
        {
            try { EngineLoop.Frame(0.05f); }
            catch (Exception e) { Console.Error.WriteLine("frame error: " + e); }
            Thread.Sleep(3);
        }

        // Runs one command line and the frames after it; returns what it prints.
        public static string Run(string line)
        {
            line = line.Trim();
            if (line == "" || line == "quit") return "";
            if (line == "screen") return Screen();
            // `wait N`: N seconds of game time pass (a battle replay runs on it).
            if (line.StartsWith("wait ")) { for (var t = 0f; t < float.Parse(line.Substring(5), CultureInfo.InvariantCulture); t += 0.05f) Frame(); return ""; }
            string output;
            try { output = Execute(line); }
            catch (TargetInvocationException e) { output = "error: " + e.InnerException.Message + "\n"; }
            catch (Exception e) { output = "error: " + e.Message + "\n"; }
            RunFrames();
            return output;
        }

        static string Execute(string line)
        {
            var m = Regex.Match(line, @"^(press|tap)\s+(.+)$");
            if (m.Success) return m.Groups[1].Value == "press" ? Press(Object(m.Groups[2].Value)) : Tap(Object(m.Groups[2].Value));
            // A path before the class picks the object: `settings/music/SettingsEntity.OnButtonClicked`.
            var path = Regex.Match(line, @"^\S+(?=/\w+\.\w+)").Value;
            line = path == "" ? line : line.Substring(path.Length + 1);
            m = Regex.Match(line, @"^(\w+)\.(\w+)\s*=\s?(.*)$");
            if (m.Success)
            {
                var c = Find(m.Groups[1].Value, path) ?? throw new ArgumentException("no active " + m.Groups[1].Value);
                // An InputField's `text` (a Slider's `value`) is the field itself.
                var f = c.GetType().GetField(m.Groups[2].Value, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                var v = f != null ? f.GetValue(c) : c is InputField || c is Slider ? c : throw new ArgumentException("no field " + m.Groups[2].Value);
                if (v is InputField input) input.text = m.Groups[3].Value;
                else if (v is Slider slider) slider.value = float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
                else throw new ArgumentException(m.Groups[2].Value + " is no InputField or Slider");
                return "";
            }
            m = Regex.Match(line, @"^(\w+)\.(\w+)(?:\s+(.*))?$");
            if (!m.Success) throw new ArgumentException("unknown command: " + line);
            var comp = Find(m.Groups[1].Value, path);
            var type = comp?.GetType() ?? FindType(m.Groups[1].Value) ?? throw new ArgumentException("no " + m.Groups[1].Value);
            var args = Regex.Matches(m.Groups[3].Value, "\"([^\"]*)\"|(\\S+)").Select(a => a.Groups[1].Success ? a.Groups[1].Value : a.Groups[2].Value).ToArray();
            foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(x => x.Name == m.Groups[2].Value && !x.IsGenericMethodDefinition).OrderBy(x => x.GetParameters().Length))
            {
                var ps = method.GetParameters();
                if (args.Length > ps.Length || ps.Skip(args.Length).Any(p => !p.IsOptional)) continue;
                object[] values;
                try { values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray(); }
                catch (Exception) { continue; }
                if (!method.IsStatic && comp == null) throw new ArgumentException("no active " + m.Groups[1].Value);
                var result = method.Invoke(method.IsStatic ? null : comp, values);
                return method.ReturnType == typeof(void) ? "" : result + "\n";
            }
            throw new ArgumentException("no method " + m.Groups[2].Value + " taking " + args.Length + " argument(s)");
        }

        static object Convert(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s.Replace('|', ','), true);
            if (t == typeof(Vector2)) { var xy = s.Split(','); return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)); }
            var u = Nullable.GetUnderlyingType(t);
            return System.Convert.ChangeType(s, u ?? t, CultureInfo.InvariantCulture);
        }

        // The first active and enabled component of that class, in hierarchy order (at or under the path's object).
        static Component Find(string className, string path)
        {
            return (path == "" ? Components(true) : Object(path).GetComponentsInChildren<Component>())
                .FirstOrDefault(c => c.GetType().Name == className && (!(c is Behaviour b) || b.enabled));
        }

        // The object at a path as `screen` prints it, or any ending part of it, among those whose parent is active;
        // `#N` takes the Nth of them in hierarchy order, and the path may go on below it (`row(Clone)#2/button`).
        static GameObject Object(string path, GameObject under = null)
        {
            var m = Regex.Match(path, @"^([^#]*)(?:#(\d+)/?(.*))?$");
            var found = (under?.GetComponentsInChildren<Transform>(true).Skip(1) ?? Components(false).OfType<Transform>())
                .Where(t => (t.parent == null || t.parent.gameObject.activeInHierarchy) && ("/" + Path(t)).EndsWith("/" + m.Groups[1].Value))
                .Skip(m.Groups[2].Success ? int.Parse(m.Groups[2].Value) - 1 : 0).FirstOrDefault()
                ?? throw new ArgumentException("nothing at " + path);
            return m.Groups[3].Value == "" ? found.gameObject : Object(m.Groups[3].Value, found.gameObject);
        }

        // A finger's press: only an active, enabled and interactable Button takes it; its onClick runs.
        static string Press(GameObject go)
        {
            var button = go.GetComponentInChildren<Button>(true) ?? throw new ArgumentException("no Button at " + go.name);
            if (!button.isActiveAndEnabled || !button.interactable) throw new ArgumentException(button.name + " is inactive or not interactable");
            button.onClick.Invoke();
            return "";
        }

        // A finger's tap on a scene object: the touch begins on one frame and ends on the next, at the object's
        // screen point, with no UI under it; Physics.Raycast hits that object.
        static string Tap(GameObject go)
        {
            if (!go.activeInHierarchy) throw new ArgumentException(go.name + " is inactive");
            Vector2 at = (Camera.main ?? throw new ArgumentException("no camera")).WorldToScreenPoint(go.transform.position);
            EngineLoop.tapped = go.transform;
            foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
            {
                EngineLoop.touches.Add(new Touch { phase = phase, position = at, tapCount = 1 });
                Frame();
                EngineLoop.touches.Clear();
            }
            return "";
        }

        // A class for its static methods: from the scene, else from the game's assembly.
        static Type FindType(string className)
        {
            return Components(false).FirstOrDefault(c => c.GetType().Name == className)?.GetType()
                ?? typeof(App).Assembly.GetTypes().FirstOrDefault(t => t.Name == className);
        }

        static IEnumerable<Component> Components(bool activeOnly)
        {
            return EngineLoop.Roots().SelectMany(r => r.GetComponentsInChildren<Component>(!activeOnly));
        }

        // The text of every active Text and InputField, path by path.
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var c in EngineLoop.Roots().SelectMany(r => r.GetComponentsInChildren<Behaviour>()))
            {
                var text = !c.enabled ? null : c is Text t ? t.text : c is InputField f ? f.text : null;
                if (string.IsNullOrEmpty(text)) continue;
                sb.Append(Path(c.transform)).Append(": ").Append(text.Replace("\n", "\\n")).Append('\n');
            }
            return sb.ToString();
        }

        static string Path(Transform t)
        {
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }
    }
}
