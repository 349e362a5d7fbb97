// Stands in for the game server: answers the client's form posts on 127.0.0.1/request/unity.rq.php
// from the state in data/*.json. Not the game's rules: it lets the client run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer {

	public class Request {
		public string Action;
		public Dictionary<string, string> Fields;
		public JArray Events = new JArray();   // events a handler adds to its answer
	}

	public partial class Server {
		// The wire names of the client's actions (src/mercApp/core/actions), and markApplicationsRead,
		// the name MarkApplicationsRead means.
		public static readonly HashSet<string> Actions = new HashSet<string> {
			"activateSkinItem", "addApplication", "addCredentials", "addCredentialsFacebook", "addDeviceWithFacebook",
			"addDeviceWithPin", "addFriend", "addMember", "buyAndStartBuilding", "buyAndStartResearch", "buyAndStartUnits",
			"buyBoosterItem", "buyPremiumItem", "buySkinItem", "cancelApplication", "cancelFriend", "cancelNext",
			"changeDuelOpponent", "changeGroupOpponent", "changeOpponent", "checkNameExists", "createCredentials",
			"createGroup", "deleteGroup", "deleteUser", "finishNext", "forgotPassword", "getBattleInfo", "getBattles",
			"getDuelOpponent", "getGroup", "getNews", "getRanking", "getSuggestions", "getThread", "getThreads", "getUser",
			"getVideoCoins", "initApp", "leaveGroup", "logoutUser", "markAchievementsRead", "markApplicationsRead",
			"markQuestsRead", "modifyGroup", "modifyUser", "payApplePayment", "payGooglePayment", "recruitUnits", "refresh",
			"rejectApplication", "rejectFriend", "removeFriend", "removeMember", "requestSupport", "resetUser",
			"searchGroups", "searchUsers", "sendDevicePin", "sendMessage", "sendReply", "setDevicePush", "setIgnoreThread",
			"setTownDefense", "setTutorialStepRead", "startBattle", "startResearch", "transferWares", "upgradeBuilding"
		};

		// Each model of the answer, in the client's order, with the form field that carries the client's version.
		static readonly string[][] MODELS = {
			new[] { "i18n", "i" }, new[] { "con", "c" }, new[] { "user", "u" }, new[] { "town", "t" },
			new[] { "map", "m" }, new[] { "group", "g" }, new[] { "wares", "w" }
		};

		// A date relative to the server's clock: "now", "now+3600", "now-60" (seconds).
		static readonly Regex RELATIVE = new Regex(@"^now([+-]\d+)?$");

		public readonly string DataDir;
		// The loaded models by answer name; null = none (e.g. no group). Lock it to change it while running.
		public readonly Dictionary<string, JObject> State = new Dictionary<string, JObject>();
		// One handler per action that changes the state: it gets the request and the result it may add to.
		public readonly Dictionary<string, Action<Request, JObject>> Handlers;

		readonly List<Request> _requests = new List<Request>();
		readonly HashSet<string> _evented = new HashSet<string>();
		HttpListener _listener;

		public int Port { get; private set; }
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }
		public List<Request> Requests { get { lock (_requests) return new List<Request>(_requests); } }

		public Server(string dataDir = null) {
			DataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "data");
			Reset();
			Handlers = new Dictionary<string, Action<Request, JObject>> {
				["initApp"] = (q, r) => { FinishDueJobs(q); EndBattles(q); r["hasActivePin"] = _pin != null; },
				["refresh"] = (q, r) => { FinishDueJobs(q); EndBattles(q); },
			};
			TownHandlers(); MapHandlers(); BattleHandlers(); ClanHandlers(); MessageHandlers(); InfoHandlers(); ShopHandlers(); AccountHandlers();
		}

		// Each area adds its actions to Handlers in a file of its own (Server.<Area>.cs).
		partial void TownHandlers(); partial void MapHandlers(); partial void BattleHandlers(); partial void ClanHandlers();
		partial void MessageHandlers(); partial void InfoHandlers(); partial void ShopHandlers(); partial void AccountHandlers();

		public void Start(int port = 0) {
			if (port == 0) {
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			_listener = new HttpListener();
			_listener.Prefixes.Add(Url);
			_listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
		}

		public void Stop() {
			_listener.Close();
		}

		// Bumps the model's version, so the next answer carries it, and returns it for changing.
		public JObject Change(string model) {
			var o = State[model];
			if (o["version"] != null) o["version"] = (int)o["version"] + 1;
			return o;
		}

		// The start: the models of data/*.json, the battles of data/battles.json, the other users and clans of
		// data/others.json, nothing else kept (resetUser, deleteUser).
		public void Reset() {
			State.Clear();
			foreach (var m in MODELS) State[m[0]] = Load(m[0] + ".json") as JObject;
			State["battles"] = Load("battles.json") as JObject;
			Resolve(State["battles"]);
			State["others"] = Load("others.json") as JObject;
			_threads = null; _posts.Clear(); _applied = 0; _pin = null; _evented.Clear();
		}

		// Completes the town's jobs whose dtEnd has passed; a finished research unlocks its next level (an event).
		public void FinishDueJobs(Request q) {
			var town = State["town"];
			Resolve(town);
			bool changed = false;
			foreach (var p in ((JObject)town["next"]).Properties().ToList()) {
				var n = p.Value;
				if (((DateTime)n["dtEnd"]).ToUniversalTime() > DateTime.UtcNow) continue;
				string type = (string)n["type"];
				switch ((string)n["clazz"]) {
					case "building": town["buildings"][type]["level"] = (int)town["buildings"][type]["level"] + 1; break;
					case "research":
						town["research"][type] = (int)town["research"][type] + 1;
						q.Events.Add(new JObject { ["$type"] = "unlockResearchEvent", ["type"] = type });
						break;
					default: town["units"][type] = ((int?)town["units"][type] ?? 0) + (int)n["num"]; break;
				}
				p.Remove();
				changed = true;
			}
			if (changed) Change("town");
		}

		void Loop() {
			while (true) {
				HttpListenerContext ctx;
				try { ctx = _listener.GetContext(); } catch (Exception) { return; }
				try { Serve(ctx); } catch (Exception e) {
					Console.WriteLine("GameServer: " + e.Message);
					try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
				}
			}
		}

		void Serve(HttpListenerContext ctx) {
			double serverIn = Now();
			var rs = ctx.Response;
			if (ctx.Request.HttpMethod != "POST" || ctx.Request.Url.AbsolutePath != "/request/unity.rq.php") {
				rs.StatusCode = 404;
				rs.Close();
				return;
			}
			string body;
			using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
			var fields = ParseForm(ctx.Request.ContentType, body);
			var q = new Request { Action = fields.GetValueOrDefault("action", ""), Fields = fields };
			lock (_requests) _requests.Add(q);
			Console.WriteLine("GameServer: " + q.Action + " " + string.Join(" ", fields.Where(f => f.Key != "action")
				.Select(f => f.Key + "=" + (f.Key == "token" ? "***" : f.Value))));
			string json;
			lock (State) json = Answer(q, serverIn).ToString(Formatting.None);
			byte[] bytes = Encoding.UTF8.GetBytes(json);
			rs.ContentType = "application/json; charset=utf-8";
			rs.ContentLength64 = bytes.Length;
			rs.OutputStream.Write(bytes, 0, bytes.Length);
			rs.Close();
		}

		JObject Answer(Request q, double serverIn) {
			var result = new JObject { ["serverIn"] = serverIn, ["serverOut"] = serverIn, ["error"] = false, ["msg"] = "" };
			var answer = new JObject { ["result"] = result };
			if (!Actions.Contains(q.Action)) {
				result["error"] = true;
				result["msg"] = "unknown action: " + q.Action;
			} else {
				if (Load("results/" + q.Action + ".json") is JObject extra) result.Merge(extra);
				if (Handlers.TryGetValue(q.Action, out var handler)) handler(q, result);
				foreach (var m in MODELS) {
					var model = State[m[0]];
					if (model == null) continue;
					// Relative dates become absolute in the state, so they stay put from here on.
					Resolve(model);
					double sent;
					if (model["version"] == null || !double.TryParse(q.Fields.GetValueOrDefault(m[1]), NumberStyles.Float,
						CultureInfo.InvariantCulture, out sent) || sent != (double)model["version"]) {
						answer[m[0]] = model.DeepClone();
					}
				}
				// The events of data/events go out once, with the first answer to their action.
				if (_evented.Add(q.Action) && Load("events/" + q.Action + ".json") is JArray events) q.Events.Merge(events);
			}
			answer["events"] = q.Events;
			Resolve(answer);
			result["serverOut"] = Now();
			return answer;
		}

		JToken Load(string file) {
			string path = Path.Combine(DataDir, file);
			if (!File.Exists(path)) return null;
			using (var reader = new JsonTextReader(new StreamReader(path)) { DateParseHandling = DateParseHandling.None }) {
				return JToken.ReadFrom(reader);
			}
		}

		static void Resolve(JToken t) {
			Match m;
			if (t.Type == JTokenType.String && (m = RELATIVE.Match((string)t)).Success) {
				double s = m.Groups[1].Success ? double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : 0;
				((JValue)t).Value = DateTime.UtcNow.AddSeconds(s).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
			}
			foreach (var c in t.Children()) Resolve(c);
		}

		static Dictionary<string, string> ParseForm(string contentType, string body) {
			var fields = new Dictionary<string, string>();
			var boundary = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)");
			if (boundary.Success) {
				foreach (string part in body.Split("--" + boundary.Groups[1].Value)) {
					int start = part.IndexOf("\r\n\r\n");
					var name = Regex.Match(part, "name=\"?([^\";\r\n]+)");
					if (start < 0 || !name.Success) continue;
					string value = part.Substring(start + 4);
					fields[name.Groups[1].Value] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
				}
				return fields;
			}
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				int eq = pair.IndexOf('=');
				fields[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return fields;
		}

		static double Now() {
			return (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds;
		}
	}
}
