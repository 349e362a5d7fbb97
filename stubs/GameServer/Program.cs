// Stands in for the game server: runs Server on 127.0.0.1 (port from the first argument, default 8085)
// until killed; a second argument `nameless` starts the player without a name.
using System;
using System.Threading;

namespace GameServer {
	public static class Program {
		public static void Main(string[] args) {
			var server = new Server();
			if (args.Length > 1 && args[1] == "nameless") server.Change("user")["name"] = "";
			server.Start(args.Length > 0 ? int.Parse(args[0]) : 8085);
			Console.WriteLine("GameServer: listening on " + server.Url);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
