/*
 * Covers message threads, replies, message composing, friends and invitations, and user profiles
 * in the shared game. The helpers find components in the window scene, pick a thread by its
 * writer's name, and read one field of the newest request of an action sent after a Game.Count
 * mark. Each test ends in Close, which hides the window and any dialogs. Methods called directly
 * on components, not through Game.Run, are followed by Commands.RunFrames before the sent log is
 * checked.
 */
using System.Linq;
using Facebook.Unity;
using Host;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using prefabs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace mercApp.Tests {
	public class SocialTests {
		/// <summary>
		/// Without the includeInactive argument, GetComponentsInChildren skips inactive objects, so
		/// only items that are shown are found.
		/// </summary>
		static T[] All<T>() where T : Component { return Scenes.window.GetComponentsInChildren<T>(); }
		static T One<T>() where T : Component { return Scenes.window.GetComponentInChildren<T>(); }
		/// <summary>
		/// First throws if no shown thread has that writer.
		/// </summary>
		static ThreadItem Thread(string writer) { return All<ThreadItem>().First(i => i.writerName.text == writer); }
		/// <summary>
		/// Last picks the newest request of the action, so a test that repeats an action reads the
		/// latest fields.
		/// </summary>
		static string Field(string action, int since, string field) { return Game.Sent(action, since).Last().Fields[field]; }

		static void Close() {
			Window.Hide(false);
			Game.CloseDialogs();
		}

		[Fact]
		public void ThreadsAreListedOpenedIgnoredAndUnignored() {
			Game.Start();
			var since = Game.Count;
			try {
				Game.Run("Window.Show messages.user");
				// The messages.user window asks for threads read as the user.
				Assert.Equal("user", Field("getThreads", since, "readAs"));
				Assert.Contains("threadItem(Clone)/participants/participantList: Carla", Game.Screen());
				var admin = Thread("Admin");
				// The admin thread offers neither ignore nor unignore; Carla's thread is already
				// ignored, so it offers unignore.
				Assert.False(admin.ignoreThread.gameObject.activeSelf || admin.unignoreThread.gameObject.activeSelf);
				Assert.True(Thread("Carla").unignoreThread.gameObject.activeSelf);
				var bob = Thread("Bob");
				bob.Ignore();
				Commands.RunFrames();
				// Ignore sends setIgnoreThread with 1 and swaps the buttons; Unignore below sends
				// 0 and swaps them back.
				Assert.Equal("1", Field("setIgnoreThread", since, "ignoreThread"));
				Assert.True(bob.unignoreThread.gameObject.activeSelf);
				bob.Unignore();
				Commands.RunFrames();
				Assert.Equal("0", Field("setIgnoreThread", since, "ignoreThread"));
				Assert.True(bob.ignoreThread.gameObject.activeSelf);
				bob.ShowThread();
				Commands.RunFrames();
				// Bob's thread has ID 1, which getThread requests when the thread is opened.
				Assert.Equal("1", Field("getThread", since, "threadID"));
				Assert.Contains("threadDisplay/postList/threadPost(Clone)/nameAndDate: Bob, ", Game.Screen());
			} finally {
				Close();
			}
		}

		[Fact]
		public void AReplyShowsTheReturnedPostsAndAdminThreadsTakeNone() {
			Game.Start();
			var since = Game.Count;
			try {
				Game.Run("Window.Show messages.user");
				Thread("Admin").ShowThread();
				Commands.RunFrames();
				var view = One<ViewThreadPage>();
				// Admin threads take no replies, so their reply field stays hidden.
				Assert.False(view.replyField.activeSelf);
				Thread("Bob").ShowThread();
				Commands.RunFrames();
				Assert.True(view.replyField.activeSelf);
				// The reply button stays disabled until text is typed.
				Assert.False(view.replyButton.interactable);
				Game.Run("ViewThreadPage.replyInput = Count me in.");
				Assert.True(view.replyButton.interactable);
				Game.Run("ViewThreadPage.SendReply");
				var sent = Game.Sent("sendReply", since).Single().Fields;
				// The reply goes to Bob's thread 1, sent as the user.
				Assert.Equal(("Count me in.", "user", "1"), (sent["message"], sent["replyAs"], sent["threadID"]));
				Assert.Contains("threadPost(Clone)/message: Count me in.", Game.Screen());
				// The posts returned by the reply are shown, and the input is cleared for the next
				// reply.
				Assert.Equal("", view.replyInput.text);
			} finally {
				Close();
			}
		}

		[Fact]
		public void AMessageGoesToTheChosenRecipientsAndShowsTheUsersThreads() {
			Game.Start();
			var since = Game.Count;
			Game.Run("Window.Show messages.compose");
			var page = One<ComposeMessagePage>();
			try {
				Game.Run("ComposeMessagePage.searchInput = bo");
				Game.Run("ComposeMessagePage.StartGetSuggestions");
				Assert.Equal("bo", Field("getSuggestions", since, "name"));
				// The first search excludes nobody.
				Assert.Equal("{\"user\":[],\"group\":[]}", Field("getSuggestions", since, "excluded"));
				Game.Run("RecipientItem.Select");
				var bob = page.recipientsList.GetComponentInChildren<RecipientItem>();
				Assert.Equal("Bob", bob.recipientName.text);
				Game.Run("ComposeMessagePage.StartGetSuggestions");
				// Once Bob is chosen, his ID 2 is listed under user in the excluded set, so later
				// suggestions leave him out.
				Assert.Equal("{\"user\":[2],\"group\":[]}", Field("getSuggestions", since, "excluded"));
				var bobby = page.choiceContainer.GetComponentInChildren<RecipientItem>();
				bobby.Select();
				Assert.Equal(2, page.recipientsList.GetComponentsInChildren<RecipientItem>().Length);
				// Deleting the second recipient leaves only Bob, whose ID 2 is the single
				// recipient sent.
				bobby.Delete();
				Game.Run("ComposeMessagePage.message = Hello there");
				Assert.True(page.submitButton.interactable);
				Game.Run("ComposeMessagePage.Send");
				Assert.Equal("[{\"id\":2,\"type\":\"user\"}]", Field("sendMessage", since, "recipients"));
				// After sending, the window shows the user's threads, with the new message as a
				// stub.
				Assert.Contains("threadItem(Clone)/messageStub: Hello there", Game.Screen());
			} finally {
				// Recipients and texts are cleared because the blank-input test opens this compose
				// page and expects no recipient and no message.
				foreach (var item in page.recipientsList.GetComponentsInChildren<RecipientItem>()) item.Delete();
				page.searchInput.text = page.message.text = "";
				Close();
			}
		}

		[Fact]
		public void FriendsShowTheirOwnRankIconAndTheInvitationsGoOut() {
			Game.Start();
			// The Facebook token and the store address are saved so finally can put them back.
			var token = AccessToken.CurrentAccessToken;
			var store = Models.con.game.androidAppStore;
			try {
				Game.Run("Window.Show friends");
				Assert.NotEmpty(Models.user.friendList);
				foreach (var friend in Models.user.friendList) {
					// Single asserts that each friend has exactly one list item, matched by name.
					var item = All<FriendlistItem>().Single(i => i._textName.text == friend.name);
					Assert.Same(Models.con.GetRankSprite(friend.rank), item._imgRank.sprite);
					// A friend whose status is not active shows the pending layer.
					Assert.Equal(friend.status != "active", item._pendingLayer.activeSelf);
				}
				Game.Run("press addFriendButton(Clone)");
				// A store address with a query stays whole in the links.
				Models.con.game.androidAppStore = "https://store.example/details?id=merc&hl=en";
				// The expected address is fully percent-encoded, so the query's ? & = stay inside
				// the link instead of splitting it.
				var url = "https%3A%2F%2Fstore.example%2Fdetails%3Fid%3Dmerc%26hl%3Den";
				Assert.Contains("OpenURL mailto:?subject=Join%20me&body=" + Models.user.name + "%20invites%20you%20to%20play%3A%20" + url + "\n", Game.Log(() => Game.Run("press _btnMail")));
				Assert.Contains("OpenURL whatsapp://send?text=Play%20with%20me%3A%20" + url + "\n", Game.Log(() => Game.Run("InvitationPopup.SendMessage SendWhatsAppInvitation")));
				// The WhatsApp button itself is inactive, so pressing it returns an error; the
				// invitation above was sent through SendMessage instead.
				Assert.StartsWith("error: _btnWhatsApp is inactive", Game.Run("press _btnWhatsApp"));
				// Without a Facebook login the button shows the not-logged-in error dialog.
				if (!FB.IsLoggedIn) {
					Game.Run("press _btnFacebook");
					Assert.Equal(Models.i18n.Get("friends.errFbNotLoggedIn"), Scenes.overlay.dialog.txtText.text);
				}
				FacebookHelper.GetAccessToken(t => { });
				// After GetAccessToken the same button sends an app request naming the user.
				Assert.Contains("FB.AppRequest Join me: " + Models.user.name + " invites you", Game.Log(() => Game.Run("press _btnFacebook")));
			} finally {
				// CurrentAccessToken is put back through reflection.
				typeof(AccessToken).GetProperty("CurrentAccessToken").SetValue(null, token);
				Models.con.game.androidAppStore = store;
				One<InvitationPopup>()?.gameObject.SetActive(false);
				Close();
			}
		}

		[Fact]
		public void AnotherUsersProfileAddsAndRemovesTheFriendSendsMailAndShowsMedals() {
			Game.Start();
			var since = Game.Count;
			try {
				Game.Run("UserHelpers.DisplayProfile 4");
				// Another user's profile is fetched with getUser.
				Assert.Equal("4", Field("getUser", since, "userID"));
				var page = One<ProfilePage>();
				Assert.Contains("profile.view/usernameBox/caption: Bobby", Game.Screen());
				Assert.Contains("profile.view/addFriend/caption: Add friend", Game.Screen());
				Game.Run("ProfilePage.AddFriend");
				Assert.Equal("4", Field("addFriend", since, "userID"));
				// Adding the friend turns the button into Cancel request, and removing turns it
				// back into Add friend.
				Assert.Contains("profile.view/removeFriend/caption: Cancel request", Game.Screen());
				Game.Run("ProfilePage.RemoveFriend");
				Assert.Equal("4", Field("removeFriend", since, "userID"));
				Assert.Contains("profile.view/addFriend/caption: Add friend", Game.Screen());

				Game.Run("ProfilePage.ShowSendMailBox");
				// The message is written straight into the InputField, found by name under the
				// mail box.
				page.sendMailBox.transform.Find("message").GetComponent<InputField>().text = "Welcome aboard";
				Game.Run("ProfilePage.SendMail");
				// The mail is sent as a message to user 4 alone and the mail box closes.
				Assert.Equal("[{\"id\":4,\"type\":\"user\"}]", Field("sendMessage", since, "recipients"));
				Assert.False(page.sendMailBox.activeSelf);

				Game.Run("ProfileAchievement.OnClick");
				Assert.Equal(Models.con.achievements[1].GetTitle(), Scenes.overlay.dialog.txtTitle.text);
				Game.Run("Window.Show profile.medals");
				var medals = All<Medal>();
				Assert.Equal(MedalsPage.NUM_MEDALS, medals.Length);
				// The first two medals are fully opaque and the third is faded to 0.2.
				Assert.Equal(new[] { 1f, 1, 0.2f }, medals.Take(3).Select(m => m._icon.GetComponent<CanvasGroup>().alpha));
				Game.Run("UserHelpers.DisplayProfile 4");
				Game.Run("ProfilePage.SwitchToGroup");
				// Switching to the group requests group 7, shown on user 4's profile.
				Assert.Equal("7", Field("getGroup", since, "groupID"));
			} finally {
				Close();
			}
		}

		[Fact]
		public void TheOwnProfileShowsWithoutARequestAndEditsNameLogoAndText() {
			// Another user's profile with a clan first: the own one, without a clan, shows no clan box.
			Game.Run("UserHelpers.DisplayProfile 4");
			var since = Game.Count;
			var user = Models.user;
			// The name and image are kept for restoring; the image comes back through the second
			// logo edit below.
			string name = user.name, image = user.image;
			try {
				Game.Run("UserHelpers.DisplayProfile " + user.userID);
				// The user's own profile is built from the local model, so no getUser is sent.
				Assert.Empty(Game.Sent("getUser", since));
				var page = One<ProfilePage>();
				Assert.False(page.groupBox.activeSelf);
				Game.Run("ProfilePage.ShowNameEditor");
				// The spaces around the new name are trimmed before it is sent and shown.
				page.editUsernameBox.transform.Find("newName").GetComponent<InputField>().text = " Major Tom ";
				Game.Run("ProfilePage.SaveUsername");
				Assert.Equal(("name", "Major Tom"), (Field("modifyUser", since, "field"), Field("modifyUser", since, "value")));
				Assert.Contains("profile.view/usernameBox/caption: Major Tom", Game.Screen());

				Game.Run("ProfilePage.ShowLogoEditor");
				Game.Run("LogoLayerSelector.ShowPrev");
				Game.Run("ProfilePage.SaveImage");
				// The image value is dot-separated and begins with the background number. ShowPrev
				// lowers that number by one and wraps 1 to Logo.limits["user"]["background"]; for
				// example, a background of 3 becomes 2 while the rest of the value stays the same.
				var bg = int.Parse(image.Split('.')[0]);
				Assert.Equal((bg > 1 ? bg - 1 : Logo.limits["user"]["background"]) + image.Substring(image.IndexOf('.')), Field("modifyUser", since, "value"));
				Game.Run("ProfilePage.ShowLogoEditor");
				// ShowNext undoes the step, so the saved value equals the original image.
				Game.Run("LogoLayerSelector.ShowNext");
				Game.Run("ProfilePage.SaveImage");
				Assert.Equal(image, Field("modifyUser", since, "value"));

				Game.Run("ProfilePage.ShowProfileTextEditor");
				Assert.Equal("", page.editProfileText.text);
				Game.Run("ProfilePage.editProfileText = Veteran of the north.");
				Game.Run("ProfilePage.SaveProfileText");
				Assert.Equal(("profileText", "Veteran of the north."), (Field("modifyUser", since, "field"), Field("modifyUser", since, "value")));
				Assert.Contains("profile.view/profileText: Veteran of the north.", Game.Screen());
			} finally {
				// The name and profile text are restored by answering ModifyUser actions for the
				// client.
				Game.Answer(new ModifyUser("name", name));
				Game.Answer(new ModifyUser("profileText", user.profileText));
				Close();
			}
		}

		[Fact]
		public void BlankNamesTextsAndRecipientsAreRefusedWithADialog() {
			Game.Start();
			var since = Game.Count;
			try {
				Game.Run("Window.Show messages.compose");
				// Sending with everything blank first reports the missing recipient; dismissing
				// that dialog then shows the missing message.
				Game.Run("ComposeMessagePage.Send");
				Assert.Equal(Models.i18n.Get("message.compose.noRecipient"), Scenes.overlay.dialog.txtText.text);
				Game.Run("Dialog.OnButton1Clicked");
				Assert.Equal(Models.i18n.Get("message.compose.noMessage"), Scenes.overlay.dialog.txtText.text);
				Game.Run("UserHelpers.DisplayProfile " + Models.user.userID);
				var page = One<ProfilePage>();
				Game.Run("ProfilePage.ShowNameEditor");
				// Dialogs are closed first, so the next dialog text comes from the name check.
				Game.CloseDialogs();
				// Trimmed, the name has only two characters, which the length check refuses.
				page.editUsernameBox.transform.Find("newName").GetComponent<InputField>().text = " ab ";
				Game.Run("ProfilePage.SaveUsername");
				Assert.Equal(Models.i18n.Get("username.minLengthError"), Scenes.overlay.dialog.txtText.text);
				// The same ProfilePage object is reused for user 2's profile.
				Game.Run("UserHelpers.DisplayProfile 2");
				Game.Run("ProfilePage.ShowSendMailBox");
				page.sendMailBox.transform.Find("message").GetComponent<InputField>().text = "   ";
				Game.CloseDialogs();
				Game.Run("ProfilePage.SendMail");
				// A whitespace-only mail is refused with a dialog.
				Assert.True(Scenes.overlay.dialog.gameObject.activeSelf);
				Assert.Empty(Game.Sent("sendMessage", since));
				// No message or user change was sent for any refused input.
				Assert.Empty(Game.Sent("modifyUser", since));
			} finally {
				Close();
			}
		}
	}
}
