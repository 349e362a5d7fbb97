/*
 * Drives the settings, account, name-entry and support screens of one shared running game through
 * text commands, then checks both the requests the client sent and the text the screen shows.
 * Game.Count marks a position in the log of sent requests, and Game.Sent(action, since) returns
 * the requests of that action made after the mark, so each test reads only its own traffic. The
 * game and its server state are shared between tests, so most tests wrap their body in WithUser.
 * WithUser puts the user back and closes overlays, dialogs and the window whether the body passes
 * or fails. Commands that end in a quit go through Quits.
 */
using System;
using System.Linq;
using Host;
using mercApp.core.actions;
using mercApp.models;
using mercApp.models.types;
using prefabs;
using UnityEngine;
using Xunit;

namespace mercApp.Tests {
	public class SettingsTests {
		/// <summary>
		/// Finds the named child of the settings scene and returns its component of type T. An
		/// unknown name makes Find return null, so the next call throws instead of failing an
		/// assertion.
		/// </summary>
		static T Row<T>(string name) where T : Component {
			return Scenes.settings.transform.Find(name).GetComponent<T>();
		}

		// Runs the job against a copy of the server's user, then puts the user back and closes what the job opened.
		static void WithUser(Action job) {
			// The restore delegate is taken before the job runs, so it holds the user as it was,
			// even after the job changes the user on the server.
			var restore = Game.Keep("user");
			try {
				job();
			} finally {
				// The user is restored before anything is closed, so it comes back even if one of
				// the closing steps throws.
				restore();
				Scenes.fullscreen.Hide();
				Game.CloseDialogs();
				// The window is hidden only if the job left it open.
				if (prefabs.Window.IsVisible()) prefabs.Window.Hide(false);
			}
		}

		// A quitting job: checks the quit and clears it, so the shared game goes on.
		static void Quits(string command) {
			try {
				Game.Run(command);
				Assert.True(EngineLoop.quitRequested);
			} finally {
				// The flag is reset in the finally block, so a failed assertion still leaves it
				// false for later tests.
				typeof(EngineLoop).GetProperty("quitRequested").SetValue(null, false);
				Commands.RunFrames();
			}
		}

		[Fact]
		public void SettingRowsToggleTheLocalSettingsAndPushMessages() {
			WithUser(() => {
				Game.Run("Window.Show settings");
				// Requests are counted from this mark, so Single sees only the modifyUser sent by
				// the click below.
				var since = Game.Count;
				// The current value sets every expectation below: if push is true, the request
				// carries "0", the server stores false and the row reads Off.
				var push = Models.user.settings["pushMessages"];
				Game.Run("SettingsEntity.OnButtonClicked");
				var q = Game.Sent("modifyUser", since).Single();
				Assert.Equal(push ? "0" : "1", q.Fields["value"]);
				Assert.Equal(!push, (bool)Game.server.State["user"]["settings"]["pushMessages"]);
				Assert.Contains("settings/pushMessages/buttonText: " + (push ? "Off" : "On"), Game.Screen());
				// A second click toggles the value back, so the user's pushMessages ends where it
				// started.
				Game.Run("SettingsEntity.OnButtonClicked");

				// Each local setting is checked four ways: the setting object, PlayerPrefs, the
				// row's button text and its effect in the game.
				var mixer = Scenes.sound.master;
				foreach (var name in new[] { "music", "sound", "buildingLevel" }) {
					var on = Settings.instance[name].IsEnabled();
					Game.Run("settings/" + name + "/SettingsEntity.OnButtonClicked");
					Assert.Equal(!on, Settings.instance[name].IsEnabled());
					// PlayerPrefs stores 1 for on, so a row that was on must now hold 0.
					Assert.Equal(on ? 0 : 1, PlayerPrefs.GetInt("setting_" + name));
					Assert.Equal(on ? "Off" : "On", Row<SettingsEntity>(name).buttonText.text);
					// Music and sound mute their mixer channel: turning music off (on was true)
					// must leave musicVol at -80, and turning it on must move it away from -80.
					// For buildingLevel the test takes the first building whose tag matches no job
					// in Models.town.next and checks that its info text now follows the new value.
					if (name != "buildingLevel") Assert.True(mixer.GetFloat(name == "music" ? "musicVol" : "soundVol", out var vol) && (vol == -80) == on);
					else Assert.Equal(!on, Scenes.town._buildingList.First(b => !Models.town.next.Values.Any(n => n.type == b.tag)).infoText.gameObject.activeSelf);
					// Clicking again restores the setting for later tests.
					Game.Run("settings/" + name + "/SettingsEntity.OnButtonClicked");
				}
			});
		}

		[Fact]
		public void TheWebAccountAndFacebookRowsLinkTheAccount() {
			WithUser(() => {
				Game.Run("Window.Show settings");
				var since = Game.Count;
				Game.Run("WebAccountSettingEntity.OnButtonClicked");
				// The web account row does not link directly; it opens the addCredentials overlay,
				// where the email is entered.
				Assert.Equal("addCredentials", Scenes.fullscreen.activeTag);
				Game.Run("AddCredentials.emailInput = me@example.org");
				Game.Run("AddCredentials.OnAddCredentialsClicked");
				Assert.Equal("me@example.org", Game.Sent("addCredentials", since).Single().Fields["email"]);
				// Sending the credentials closes the overlay, shows a confirmation dialog and
				// marks the row Connected.
				Assert.False(Scenes.fullscreen.gameObject.activeSelf);
				var screen = Game.Screen();
				Assert.Contains("dialog/txtTitle: Account saved", screen);
				Assert.Contains("settings/webAccount/buttonText: Connected", screen);

				// The Facebook row links the account directly, without opening the overlay.
				Game.Run("FacebookSettingEntity.OnButtonClicked");
				Assert.Contains("settings/facebook/buttonText: Connected", Game.Screen());
				Game.Run("OverlayController.ShowFullscreen addCredentials");
				Game.Run("AddCredentials.OnAddFacebookCredentialsClicked");
				// Both Facebook paths, the row and the overlay button, must send a non-empty
				// token, so exactly two such requests are expected after the mark.
				Assert.Equal(2, Game.Sent("addCredentialsFacebook", since).Count(r => r.Fields["facebookToken"].Length > 0));
				Assert.False(Scenes.fullscreen.gameObject.activeSelf);
			});
		}

		[Fact]
		public void ShortFieldsTurnRedAndBackWhenLongEnough() {
			// This test changes only input fields, so it starts the game without WithUser; the
			// finally block still hides the overlay.
			Game.Start();
			try {
				foreach (var w in new[] { "addCredentials", "loginWithCredentials" }) {
					Game.Run("OverlayController.ShowFullscreen " + w);
					var field = w == "addCredentials" ? "AddCredentials.emailInput" : "LoginWithCredentials.usernameOrEmailInput";
					// The first Image under the overlay child named after the screen is the one
					// whose colour reports validity.
					var image = Scenes.fullscreen.transform.Find(w).GetComponentInChildren<UnityEngine.UI.Image>();
					// Three characters turn the field red and five turn it white, so the length
					// limit is four or five; only these two lengths are checked.
					Game.Run(field + " = abc");
					Assert.Equal(Color.red, image.color);
					Game.Run(field + " = abcde");
					Assert.Equal(Color.white, image.color);
				}
			} finally {
				Scenes.fullscreen.Hide();
			}
		}

		[Fact]
		public void ANewDeviceJoinsByPinOrFacebook() {
			WithUser(() => {
				var since = Game.Count;
				Game.Run("OverlayController.ShowFullscreen loginWithCredentials");
				Game.Run("LoginWithCredentials.usernameOrEmailInput = Commander");
				// The PIN appears only in the log output of the command, so the four digits are
				// taken from the captured log and typed back later.
				var log = Game.Log(() => Game.Run("LoginWithCredentials.OnSendDevicePinClicked"));
				var mailed = System.Text.RegularExpressions.Regex.Match(log, @"PIN (\d{4}) mailed to Commander").Groups[1].Value;
				var pin = Game.Sent("sendDevicePin", since).Single();
				// The request binds the PIN to this device by its unique identifier and carries
				// the typed name in its email field.
				Assert.Equal(SystemInfo.deviceUniqueIdentifier, pin.Fields["udid"]);
				Assert.Equal("Commander", pin.Fields["email"]);
				Assert.Equal("enterPin", Scenes.fullscreen.activeTag);
				Game.Run("EnterPin.OnCloseClicked");
				// Closing the PIN screen goes back to the login screen rather than closing the
				// overlay.
				Assert.Equal("loginWithCredentials", Scenes.fullscreen.activeTag);
				// A start while the PIN waits asks for it.
				Game.Answer(new InitApp());
				Assert.Equal("enterPin", Scenes.fullscreen.activeTag);
				Game.Run("EnterPin.pinInput = " + mailed);
				Game.Run("EnterPin.OnVerifyCodeClicked");
				// Last takes the newest addDeviceWithPin after the mark, which carries the mailed
				// PIN.
				Assert.Equal(mailed, Game.Sent("addDeviceWithPin", since).Last().Fields["pin"]);
				// A successful add is followed by a refresh request, a confirmation dialog and the
				// overlay closing.
				Assert.NotEmpty(Game.Sent("refresh", since));
				Assert.Contains("dialog/txtTitle: Device added", Game.Screen());
				Assert.False(Scenes.fullscreen.gameObject.activeSelf);

				Game.Run("OverlayController.ShowFullscreen loginWithCredentials");
				Game.Run("LoginWithCredentials.OnFacebookLoginClicked");
				Assert.NotEmpty(Game.Sent("addDeviceWithFacebook", since).Single().Fields["facebookToken"]);
				Game.Run("LoginWithCredentials.OnCloseClicked");
				// After the Facebook attempt, closing the login screen leads to nameOrLogin, not
				// out of the overlay.
				Assert.Equal("nameOrLogin", Scenes.fullscreen.activeTag);
			});
		}

		[Fact]
		public void AUserWithoutANameGetsNameOrLoginWhichLogsInRefusesOrSavesTheName() {
			WithUser(() => {
				// An empty name on the server, delivered through a refresh, is what makes the
				// client open nameOrLogin.
				Game.server.Change("user")["name"] = "";
				Game.Answer(new Refresh());
				Assert.Equal("nameOrLogin", Scenes.fullscreen.activeTag);
				Assert.True(Scenes.fullscreen.transform.Find("nameOrLogin").gameObject.activeSelf);
				Game.Run("NameOrLogin.OnLoginClicked");
				Assert.Equal("loginWithCredentials", Scenes.fullscreen.activeTag);
				Game.Run("LoginWithCredentials.OnCloseClicked");
				// Bob's account has credentials, Alice's has none.
				Game.Run("NameOrLogin.nameInput = Bob");
				Game.Run("NameOrLogin.OnNameClicked");
				// A name that belongs to an account with credentials sends the user to log in
				// instead of saving the name.
				Assert.Equal("loginWithCredentials", Scenes.fullscreen.activeTag);
				Game.Run("LoginWithCredentials.OnCloseClicked");
				Game.Run("NameOrLogin.nameInput = Alice");
				Game.Run("NameOrLogin.OnNameClicked");
				// A taken name without credentials keeps nameOrLogin open behind a Name taken
				// dialog.
				Assert.Contains("dialog/txtTitle: Name taken", Game.Screen());
				Assert.Equal("nameOrLogin", Scenes.fullscreen.activeTag);
				Game.Run("Dialog.OnButton1Clicked");
				// The mark is taken only now, so Single matches the one modifyUser sent for Rex.
				var since = Game.Count;
				Game.Run("NameOrLogin.nameInput = Rex");
				Game.Run("NameOrLogin.OnNameClicked");
				Assert.Equal("Rex", Game.Sent("modifyUser", since).Single().Fields["value"]);
				Assert.Equal("Rex", Models.user.name);
				Assert.False(Scenes.fullscreen.gameObject.activeSelf);
			});
		}

		[Fact]
		public void ResetAndDeleteAskFirstThenSendAndQuit() {
			WithUser(() => {
				Game.Run("Window.Show settings");
				// Both rows follow the same sequence: Button2 cancels and must send nothing, and
				// Button1 confirms, sends the action and quits.
				foreach (var (row, action, title) in new[] { ("ResetAccountSettingEntity", "resetUser", "Reset account?"), ("DeleteAccountSettingEntity", "deleteUser", "Delete account?") }) {
					var since = Game.Count;
					Game.Run(row + ".OnButtonClicked");
					Assert.Contains("dialog/txtTitle: " + title, Game.Screen());
					Game.Run("Dialog.OnButton2Clicked");
					Assert.Empty(Game.Sent(action, since));
					Game.Run(row + ".OnButtonClicked");
					Quits("Dialog.OnButton1Clicked");
					// Single also proves that the cancelled attempt sent nothing.
					Assert.Single(Game.Sent(action, since));
					// The dialogs are closed before the next row, so its title check reads a fresh
					// dialog.
					Game.CloseDialogs();
				}
			});
		}

		[Fact]
		public void TheMenuOpensWindowsAndLogsOut() {
			WithUser(() => {
				Game.Run("Window.Show menu");
				// A content button opens the named window in place of the menu.
				Game.Run("MenuPage.OnContentButtonClick settings");
				Assert.Contains("Window/title/txtTitle: Settings", Game.Screen());
				Game.Run("Window.Show menu");
				var since = Game.Count;
				// Logging out sends logoutUser and quits; Quits clears the quit flag afterwards.
				Quits("MenuPage.OnLogoutButtonClick");
				Assert.Single(Game.Sent("logoutUser", since));
			});
		}

		[Fact]
		public void SupportSendsTheTicketWithItsCategory() {
			WithUser(() => {
				// The email is set on the server and delivered by a refresh, so the support page
				// must take it from the user model.
				Game.server.Change("user")["email"] = "me@example.org";
				Game.Answer(new Refresh());
				Game.Run("Window.Show support");
				var screen = Game.Screen();
				Assert.Contains("support/_textUserID: " + Models.user.userID, screen);
				Assert.Contains("support/_textUsername: " + Models.user.name, screen);
				Assert.Contains("support/_inputMail: me@example.org", screen);
				// Selecting entry 2 picks the Account category, which the request sends as
				// category 49 with subcategory 10.
				Game.Run("ListBox.Select 2");
				Assert.Contains("_ddlCategories/txtTitle:   Account", Game.Screen());
				Game.Run("SupportPage._inputMessage = Help");
				var since = Game.Count;
				Game.Run("SupportPage.SendTicket");
				var q = Game.Sent("requestSupport", since).Single();
				Assert.Equal(("me@example.org", "49", "10", "Help"), (q.Fields["email"], q.Fields["category"], q.Fields["subcategory"], q.Fields["message"]));
				// Sending closes the window and confirms with a dialog.
				Assert.False(prefabs.Window.IsVisible());
				Assert.Contains("dialog/txtText: Your message was sent.", Game.Screen());
			});
		}

		[Fact]
		public void SupportRefusesAMissingMailMessageOrSubject() {
			WithUser(() => {
				Game.Run("Window.Show support");
				var since = Game.Count;
				// Each case breaks exactly one rule: a malformed address, an empty message, or
				// selection 0, which leaves no subject chosen.
				foreach (var (mail, message, select, text) in new[] { ("me.example", "Help", 2, "Please enter your email address."),
						("me@example.org", "", 2, "Please enter a message."), ("me@example.org", "Help", 0, "Please choose a subject.") }) {
					Game.Run("SupportPage._inputMail = " + mail);
					Game.Run("SupportPage._inputMessage = " + message);
					Game.Run("ListBox.Select " + select);
					Game.Run("SupportPage.SendTicket");
					Assert.Contains("dialog/txtText: " + text, Game.Screen());
					// The dialog is dismissed so the next case reads its own message.
					Game.Run("Dialog.OnButton1Clicked");
				}
				// The mark is set once before the loop, so this proves that none of the three
				// refused cases sent a request.
				Assert.Empty(Game.Sent("requestSupport", since));
			});
		}

		[Fact]
		public void PushRegistersTheDevice() {
			Game.Start();
			// No mark is used because the device registers its push token during start, before a
			// test could take one.
			var push = Game.Sent("setDevicePush").First();
			Assert.Equal("GooglePlay", push.Fields["providerName"]);
			Assert.NotEmpty(push.Fields["registrationId"]);
		}
	}
}
