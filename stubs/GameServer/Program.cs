// Stands in for the game server: runs Server on 127.0.0.1 (port from the first argument, default 8085)
// until killed.
using System;
using System.Threading;

namespace GameServer {
	public static class Program {
		public static void Main(string[] args) {
			var server = new Server();
			server.Start(args.Length > 0 ? int.Parse(args[0]) : 8085);
			Console.WriteLine("GameServer: listening on " + server.Url);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
