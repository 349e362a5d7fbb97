// Stands in for the game server's account actions: settings, credentials, name check, device PIN, reset and delete (both back
// to the start); logout, support and push answer plainly.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer {
	public partial class Server {
		string _pin;   // the PIN that sendDevicePin mailed (logged); addDeviceWithPin takes only it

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
			// The user or the other user of that name, and whether that account has an email or Facebook login.
			Handlers["checkNameExists"] = (q, r) => {
				var u = Users().Prepend(State["user"]).FirstOrDefault(x => string.Equals((string)x["name"], q.Fields["name"], StringComparison.OrdinalIgnoreCase));
				r["nameExists"] = u != null;
				r["credentialsExist"] = u != null && ((bool?)u["hasEmail"] == true || (bool?)u["hasFacebook"] == true);
			};
			Handlers["sendDevicePin"] = (q, r) => {
				_pin = new Random().Next(10000).ToString("D4");
				Console.WriteLine("GameServer: PIN " + _pin + " mailed to " + q.Fields["email"]);
			};
			Handlers["addDeviceWithPin"] = (q, r) => {
				if (_pin == null || q.Fields["pin"] != _pin) { Refuse(r, "Wrong PIN."); return; }
				_pin = null;
			};
			Handlers["resetUser"] = Handlers["deleteUser"] = (q, r) => Reset();
		}
	}
}
