// Stands in for the game server's account actions: settings, credentials, name check (reset, delete, logout, support, push answer plainly).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer {
	public partial class Server {
		partial void AccountHandlers() {
			var modify = Handlers.GetValueOrDefault("modifyUser");
			Handlers["modifyUser"] = (q, r) => {
				if (q.Fields.GetValueOrDefault("field") == "pushMessages") Change("user")["settings"]["pushMessages"] = q.Fields["value"] == "1";
				else modify?.Invoke(q, r);
			};
			Action<Request, JObject> email = (q, r) => { var u = Change("user"); u["email"] = q.Fields["email"]; u["hasEmail"] = true; };
			Handlers["addCredentials"] = email;
			Handlers["createCredentials"] = email;
			Handlers["addCredentialsFacebook"] = (q, r) => Change("user")["hasFacebook"] = true;
			Handlers["checkNameExists"] = (q, r) => {
				var u = State["user"];
				r["nameExists"] = string.Equals((string)u["name"], q.Fields["name"], StringComparison.OrdinalIgnoreCase);
				r["credentialsExist"] = (bool)u["hasEmail"] || (bool)u["hasFacebook"];
			};
		}
	}
}
