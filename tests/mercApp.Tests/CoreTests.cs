using System;
using System.Net;
using System.Text;
using Xunit;

namespace mercApp.Tests {
	public class CoreTests {
		// A refused request shows the server's msg; a failed one (500) and one answered with no JSON are
		// logged, and the game goes on.
		[Fact]
		public void RefusedFailedAndUnreadableAnswersShowOrLogTheirErrorAndTheGameGoesOn() {
			Game.Start();
			try {
				Game.server.Handlers["getNews"] = (q, r) => { r["error"] = true; r["msg"] = "Not now."; };
				Game.Run("Window.Show news");
				Assert.Contains("dialog/txtText: Not now.", Game.Screen());
				Game.Run("Dialog.OnButton1Clicked");

				var log = Game.Log(() => {
					Game.server.Handlers["getNews"] = (q, r) => throw new InvalidOperationException("down");
					Game.Run("Window.Show messages");
					Game.Run("Window.Show news");

					// For one request, something else answers on the server's port, and not with JSON.
					Game.Run("Window.Show messages");
					var port = Game.server.Port;
					Game.server.Stop();
					var other = new HttpListener();
					other.Prefixes.Add(Game.server.Url);
					other.Start();
					other.BeginGetContext(a => {
						var c = other.EndGetContext(a);
						c.Response.OutputStream.Write(Encoding.UTF8.GetBytes("<html>busy</html>"));
						c.Response.Close();
					}, null);
					Game.Run("Window.Show news");
					other.Close();
					Game.server.Start(port);
				});
				Assert.Contains("http error - status = 500", log);
				Assert.Contains("json error - ", log);
			} finally {
				Game.server.Handlers.Remove("getNews");
			}
			Game.Run("Window.Show messages");
			Game.Run("Window.Show news");
			Assert.Contains("news/_txtNews: New sectors are open for liberation.", Game.Screen());
			Assert.False(UnityEngine.EngineLoop.quitRequested);
			Game.Run("Window.Hide");
		}
	}
}
