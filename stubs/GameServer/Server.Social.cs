// Stands in for the game server's messages, friends and user profiles: the other users are those of data/others.json.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer {
	public partial class Server {
		JArray _threads;   // every thread (from results/getThreads.json), each with the "readAs" it is listed for (and "userWriter" for a clan's)
		readonly Dictionary<int, JArray> _posts = new Dictionary<int, JArray>();

		partial void MessageHandlers() {
			Handlers["getThreads"] = (q, r) => r["threads"] = new JArray(Threads().Where(t => (string)t["readAs"] == q.Fields["readAs"]));
			Handlers["getThread"] = (q, r) => {
				var t = Thread(q, r);
				if (t == null) return;
				if ((string)t["status"] == "unread") t["status"] = "read";
				r["thread"] = new JArray(Posts(t));
			};
			Handlers["setIgnoreThread"] = (q, r) => {
				var t = Thread(q, r);
				if (t != null) t["status"] = q.Fields["ignoreThread"] == "1" ? "ignored" : "read";
			};
			Handlers["sendReply"] = (q, r) => {
				var t = Thread(q, r);
				if (t == null) return;
				var posts = Posts(t);
				var post = new JObject { ["messageID"] = (int)t["threadID"] * 100 + posts.Count, ["dt"] = "now", ["message"] = q.Fields["message"], ["writer"] = Me(), ["userWriter"] = Me() };
				Resolve(post);
				posts.Add(post);
				t["message"] = post["message"];
				t["dt"] = post["dt"];
				r["thread"] = new JArray(posts);
			};
			Handlers["sendMessage"] = (q, r) => {
				var pool = Suggestions();
				var to = JArray.Parse(q.Fields["recipients"]).Select(x => pool.FirstOrDefault(p => (string)p["$type"] == (string)x["type"]
					&& (int)(p["userID"] ?? p["groupID"]) == (int)x["id"]) ?? new JObject { ["$type"] = x["type"], [x["type"] + "ID"] = x["id"], ["name"] = "#" + x["id"] });
				var t = new JObject { ["threadID"] = Threads().Max(x => (int)x["threadID"]) + 1, ["readAs"] = q.Fields["writeAs"], ["dt"] = "now",
					["message"] = q.Fields["message"], ["status"] = "read", ["writer"] = Me(), ["participants"] = new JArray(to.Prepend(Me())) };
				Resolve(t);
				Threads().Insert(0, t);
			};
			Handlers["getSuggestions"] = (q, r) => {
				var excluded = JObject.Parse(q.Fields["excluded"]);
				r["suggestions"] = new JArray(Suggestions().Where(p => Named(p, q)
					&& !excluded[(string)p["$type"]].Any(id => (int)id == (int)(p["userID"] ?? p["groupID"]))));
			};
			Handlers["searchUsers"] = (q, r) => r["users"] = new JArray(Users().Where(u => Named(u, q)).Select(u => {
				var p = Profile(u);
				p.Remove("$type");
				p["score"] = u["rankPoints"];
				return p;
			}));
			Handlers["getUser"] = (q, r) => {
				var u = Users().FirstOrDefault(x => (string)x["userID"] == q.Fields["userID"]);
				if (u == null) { Refuse(r, "No such user."); return; }
				var p = Profile(u);
				p.Remove("$type");
				p["profileText"] = u["profileText"] ?? "";
				p["latestAchievements"] = u["latestAchievements"] ?? new JArray();
				p["iteration"] = u["iteration"];
				p["friendStatus"] = (string)Friend(q)?["status"] ?? "none";
				p["isGroupBoss"] = p["group"].Type != JTokenType.Null && (string)p["group"]["bossName"] == (string)u["name"];
				r["user"] = p;
			};
			// A request becomes "confirmed" (awaiting the other's answer); accepting one that is "pending" makes it "active".
			Handlers["addFriend"] = (q, r) => {
				var f = Friend(q);
				var u = Users().FirstOrDefault(x => (string)x["userID"] == q.Fields["userID"]);
				if (u == null) Refuse(r, "No such user.");
				else if (f == null) ((JArray)Change("user")["friendList"]).Add(new JObject { ["userID"] = u["userID"], ["name"] = u["name"],
					["image"] = u["image"], ["rank"] = u["rank"], ["online"] = false, ["status"] = "confirmed", ["iteration"] = u["iteration"] });
				else if ((string)f["status"] == "pending") { Change("user"); f["status"] = "active"; }
			};
			Handlers["removeFriend"] = Handlers["cancelFriend"] = Handlers["rejectFriend"] = (q, r) => {
				var f = Friend(q);
				if (f != null) { Change("user"); f.Remove(); }
			};
			var modify = Handlers.GetValueOrDefault("modifyUser");
			Handlers["modifyUser"] = (q, r) => {
				modify?.Invoke(q, r);
				var field = q.Fields["field"];
				if (field == "name" || field == "image" || field == "profileText") Change("user")[field] = q.Fields["value"];
			};
		}

		JArray Threads() {
			if (_threads == null) {
				_threads = (JArray)Load("results/getThreads.json")["threads"];
				Resolve(_threads);
			}
			return _threads;
		}

		JObject Thread(Request q, JObject r) {
			var t = (JObject)Threads().FirstOrDefault(x => (string)x["threadID"] == q.Fields["threadID"]);
			if (t == null) { r["error"] = true; r["msg"] = "no such thread"; }
			return t;
		}

		// A thread's posts: its first message, then the replies.
		JArray Posts(JObject t) {
			int id = (int)t["threadID"];
			if (!_posts.TryGetValue(id, out var posts))
				_posts[id] = posts = new JArray(new JObject { ["messageID"] = id * 100, ["dt"] = t["dt"], ["message"] = t["message"], ["writer"] = t["writer"], ["userWriter"] = t["userWriter"] ?? t["writer"] });
			return posts;
		}

		JObject Me() {
			var u = State["user"];
			return new JObject { ["$type"] = "user", ["userID"] = u["userID"], ["name"] = u["name"], ["image"] = u["image"], ["rank"] = u["rank"], ["group"] = u["group"] };
		}

		// The other users of data/others.json.
		IEnumerable<JObject> Users() {
			return ((JArray)State["others"]["users"]).Cast<JObject>();
		}

		// A user as a profile: id, name, image, rank and the clan the user is a member of.
		JObject Profile(JToken u) {
			var g = Clans().FirstOrDefault(c => c["members"][(string)u["userID"]] != null);
			return new JObject { ["$type"] = "user", ["userID"] = u["userID"], ["name"] = u["name"], ["image"] = u["image"], ["rank"] = u["rank"], ["group"] = g == null ? null : ClanProfile(g) };
		}

		// Whom a message may go to: the other users and the clans.
		List<JObject> Suggestions() {
			return Users().Select(Profile).Concat(Clans().Select(g => { var p = ClanProfile(g); p.AddFirst(new JProperty("$type", "group")); return p; })).ToList();
		}

		JObject Friend(Request q) {
			return (JObject)State["user"]["friendList"].FirstOrDefault(f => (string)f["userID"] == q.Fields["userID"]);
		}

		static bool Named(JToken p, Request q) {
			return ((string)p["name"]).IndexOf(q.Fields["name"], StringComparison.OrdinalIgnoreCase) >= 0;
		}
	}
}
