/*
 * Tests the clan windows, clan creation, search, applications, the boss's member and profile
 * tools, clan events, clan mail and the clan sector, all through UI commands given to Game.Run,
 * with requests read back through Game.Sent. Each test calls NoClan first and again in finally, so
 * it starts and leaves the server and client with no clan, no application and no open window or
 * notice. JoinIronWolves and CreateIronLions bring the user into a clan the way a player would,
 * and any server state or handler a test changes is put back in finally.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using mercApp.core.actions;
using mercApp.models;
using Newtonsoft.Json.Linq;
using prefabs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace mercApp.Tests {
	public class ClanTests {
		/// <summary>
		/// At 33 characters this passes the 20-character minimum that the 18-character "Let me in,
		/// please!" fails.
		/// </summary>
		const string APPLICATION = "I fight well and I never give up.";

		static string Run(string line) { return Game.Run(line); }

		/// <summary>
		/// Assert.Single fails unless exactly one request of that action was sent since the count
		/// given.
		/// </summary>
		static GameServer.Request Only(string action, int since) { return Assert.Single(Game.Sent(action, since)); }

		// Presses the button of the member row of that name, the row found by its place on the screen.
		static string Press(string name) {
			// Rows are numbered from 1 in screen order, so with Commander then Wolf on screen,
			// Press("Wolf") runs "press groupMember(Clone)#2/memberAction"; Press returns Run's
			// output, which the leave test compares to an error line.
			var names = System.Text.RegularExpressions.Regex.Matches(Game.Screen(), @"groupMember\(Clone\)/memberName: (.*)").Select(m => m.Groups[1].Value).ToList();
			return Run("press groupMember(Clone)#" + (names.IndexOf(name) + 1) + "/memberAction");
		}

		// The user leaves every clan and window, on the server and in the client.
		static void NoClan() {
			Game.Start();
			// The clan is cleared on the server in its own state and on the user, and then the
			// application to clan 7 that JoinIronWolves may have left is cancelled.
			Game.server.State["group"] = null;
			Game.server.Change("user")["group"] = null;
			Game.Answer(new CancelApplication(7));
			// The client's group model and GroupViewPage's static _group are emptied to match.
			Group.SetData(null);
			GroupViewPage._group = null;
			Game.CloseDialogs();
			Scenes.window.HideWindow(false);
			// Draining the notices here keeps one test's clan notices out of the next test's
			// Notices().
			Notices();
		}

		// Applies to Iron Wolves on its page; the stand-in's clan accepts at the next search (or refresh,
		// here on the create tab).
		static void JoinIronWolves(bool onCreateTab = false) {
			Run("Window.Show group.list");
			Run("GroupListPage.Search");
			Run("GroupListEntry.ShowGroup");
			Run("GroupView.StartApplication");
			Run("GroupView.applicationText = " + APPLICATION);
			Run("GroupView.SubmitApplication");
			// On the create tab the refresh brings the acceptance; otherwise a second search does.
			if (onCreateTab) {
				Run("press groupTabs/groupTab(Clone)#1");
				Game.Answer(new Refresh());
			} else Run("GroupListPage.Search");
			// Iron Wolves is clan 7, the ID later checked in getGroup, addApplication and
			// cancelApplication.
			Assert.Equal(7, Models.group.groupID);
		}

		// Creates Iron Lions on the create page.
		static void CreateIronLions() {
			Run("Window.Show group");
			Run("group.create/nameInput/InputField.text = Iron Lions");
			Run("group.create/tagInput/InputField.text = ILN");
			Run("GroupCreatePage.OnSubmit");
		}

		// Shows the queued notices one by one and returns their texts.
		static List<string> Notices() {
			var texts = new List<string>();
			// The loop stops after at most 20 rounds so a feedback that never hides cannot hang
			// the test; each round reads every Text of the shown notice, moves to the next one and
			// runs one frame.
			for (var i = 0; i < 20 && Scenes.feedback.gameObject.activeSelf; i++) {
				texts.AddRange(Scenes.feedback.showContainer.GetComponentsInChildren<Text>().Select(t => t.text));
				Scenes.feedback.Next();
				Commands.RunFrames(null, 1);
			}
			return texts;
		}

		static bool[] Tabs() {
			// Inactive buttons are included, so a hidden tab reads false instead of shortening the
			// array.
			return Scenes.window.tabs.transform.Find("groupTabs").GetComponentsInChildren<TabButton>(true).Select(b => b.gameObject.activeSelf).ToArray();
		}

		[Fact]
		public void TheClanWindowsTabsFollowTheClanAndItQueuesTheClanHint() {
			NoClan();
			try {
				// With the stored key deleted, opening the window queues the clan hint checked
				// below.
				PlayerPrefs.DeleteKey("group");
				Run("Window.Show group");
				// create, list, view, mission: create only from rank 5 (the user's)
				Assert.Equal(new[] { true, true, false, false }, Tabs());
				Assert.Contains("Window/title/txtTitle: Create clan", Game.Screen());
				Assert.Contains(Scenes.feedback.GetComponentsInChildren<TutorialFeedback>(true), f => f.text.text == "Create a clan at Captain or join one at Corporal.");
				JoinIronWolves(true);
				// Once in a clan, the create tab goes away and the view and mission tabs appear.
				Assert.Equal(new[] { false, true, true, true }, Tabs());
				// The create tab, shown when the clan came, gave way to the search.
				Assert.Contains("Window/title/txtTitle: Search clan", Game.Screen());
				Run("press groupTabs/groupTab(Clone)#3");
				Assert.Contains("Window/title/txtTitle: Iron Wolves", Game.Screen());
			} finally {
				NoClan();
			}
		}

		[Fact]
		public void CreatingAClanChecksNameAndTagSendsCreateGroupAndShowsTheClan() {
			NoClan();
			try {
				Run("Window.Show group");
				Assert.Equal(new[] { true, true, false, false }, Tabs());
				var since = Game.Count;
				// "Li" fails the name length and "IRONL" the tag length, each with its own
				// message; after the loop the name field still holds "Iron Lions", so only the tag
				// is reset before the good submit.
				foreach (var (name, tag, error) in new[] { ("Li", "ILN", "name"), ("Iron Lions", "IRONL", "tag") }) {
					Run("group.create/nameInput/InputField.text = " + name);
					Run("group.create/tagInput/InputField.text = " + tag);
					Run("GroupCreatePage.OnSubmit");
					Assert.Equal(Models.i18n.Get("group.create." + error + "LengthError"), Scenes.overlay.dialog.txtText.text);
					Run("Dialog.OnButton1Clicked");
				}
				Assert.Empty(Game.Sent("createGroup", since));
				Run("group.create/tagInput/InputField.text = ILN");
				Run("GroupCreatePage.OnSubmit");
				var create = Only("createGroup", since);
				Assert.Equal("Iron Lions", create.Fields["name"]);
				Assert.Equal("ILN", create.Fields["tag"]);
				Assert.Equal("ILN", Models.group.tag);
				Assert.Contains("Window/title/txtTitle: Iron Lions", Game.Screen());
			} finally {
				NoClan();
			}
		}

		[Fact]
		public void SearchingListsTheClansAndARowShowsItsProfile() {
			NoClan();
			try {
				Run("Window.Show group.list");
				var since = Game.Count;
				// Lions finds no clan, while Wolves finds Iron Wolves with 3 of 20 members and not
				// Ravens; each search sends its own searchGroups, 2 in all.
				Run("GroupListPage._searchTerm = Lions");
				Run("GroupListPage.Search");
				Assert.DoesNotContain("groupListEntry(Clone)", Game.Screen());
				Run("GroupListPage._searchTerm = Wolves");
				Run("GroupListPage.Search");
				Assert.Equal(2, Game.Sent("searchGroups", since).Count);
				var screen = Game.Screen();
				Assert.Contains("groupListEntry(Clone)/groupName: Iron Wolves", screen);
				Assert.Contains("groupListEntry(Clone)/groupMembers: 3/20 members", screen);
				Assert.DoesNotContain("Ravens", screen);
				Run("GroupListEntry.ShowGroup");
				Assert.Equal("7", Only("getGroup", since).Fields["groupID"]);
				screen = Game.Screen();
				Assert.Contains("viewArea/groupName: [IW] Iron Wolves", screen);
				Assert.Contains("groupMember(Clone)/memberName: Wolf", screen);
			} finally {
				NoClan();
			}
		}

		[Fact]
		public void AnApplicationNeedsTwentyCharactersAndCanBeCancelled() {
			NoClan();
			try {
				Run("Window.Show group.list");
				Run("GroupListEntry.ShowGroup");
				var since = Game.Count;
				Run("GroupView.StartApplication");
				Run("GroupView.applicationText = Let me in, please!");
				Run("GroupView.SubmitApplication");
				// The 18-character text is refused with a dialog, and nothing is sent until the
				// 33-character one.
				Assert.Equal("Your application needs at least 20 characters.", Scenes.overlay.dialog.txtText.text);
				Run("Dialog.OnButton1Clicked");
				Assert.Empty(Game.Sent("addApplication", since));
				Run("GroupView.applicationText = " + APPLICATION);
				Run("GroupView.SubmitApplication");
				var apply = Only("addApplication", since);
				Assert.Equal("7", apply.Fields["groupID"]);
				Assert.Equal(APPLICATION, apply.Fields["message"]);
				// After applying, the view offers cancelling; after cancelling, it offers applying
				// again.
				Assert.Contains("viewArea/applicationCancel/label", Game.Screen());
				Run("GroupView.CancelApplication");
				Assert.Equal("7", Only("cancelApplication", since).Fields["groupID"]);
				Assert.Contains("viewArea/applicationStart/label", Game.Screen());
			} finally {
				NoClan();
			}
		}

		[Fact]
		public void TheBossMarksApplicationsReadAcceptsRejectsAndRemoves() {
			NoClan();
			try {
				var since = Game.Count;
				CreateIronLions();
				// Creating the clan marks its applications read once and leaves achievements
				// alone, so no application counts as unread.
				Only("markApplicationsRead", since);
				Assert.Empty(Game.Sent("markAchievementsRead", since));
				Assert.Equal(0, Models.group.numUnreadApplications);
				var screen = Game.Screen();
				Assert.Contains("groupMember(Clone)/memberName: Rookie", screen);
				Assert.Contains("groupMember(Clone)/memberRank: Applicant", screen);
				// Rookie and Drifter are applicants: button 1 accepts Rookie (user 22) and button
				// 2 rejects Drifter (user 23). Scout is a member, and button 1 on Scout's row
				// removes Scout (user 21).
				Press("Rookie");
				Assert.Equal("Application from Rookie", Scenes.overlay.dialog.txtTitle.text);
				Run("Dialog.OnButton1Clicked");
				Assert.Equal("22", Only("addMember", since).Fields["userID"]);
				Press("Drifter");
				Run("Dialog.OnButton2Clicked");
				Assert.Equal("23", Only("rejectApplication", since).Fields["userID"]);
				Press("Scout");
				Run("Dialog.OnButton1Clicked");
				Assert.Equal("21", Only("removeMember", since).Fields["userID"]);
				screen = Game.Screen();
				Assert.DoesNotContain("memberName: Scout", screen);
				Assert.DoesNotContain("memberName: Drifter", screen);
				Assert.DoesNotContain("memberRank: Applicant", screen);
				// With Scout removed, Drifter rejected and Rookie in, the member count reads 2 and
				// no applicant row is left.
				Assert.Contains("group.view/memberCount: 2", screen);
			} finally {
				NoClan();
			}
		}

		[Fact]
		public void TheBossEditsTextLogoAndSearchingAndDeletesTheClan() {
			NoClan();
			try {
				CreateIronLions();
				Run("Window.Show group.view");
				var since = Game.Count;
				// No profile text: the edit box starts empty, not with the placeholder.
				Run("GroupViewPage.ShowProfileEdit");
				Run("GroupViewPage.SaveProfileText");
				Run("GroupViewPage.ShowProfileEdit");
				Run("GroupViewPage.profileEdit = Lions roar at dawn.");
				Run("GroupViewPage.SaveProfileText");
				// The empty save still sends profileText with an empty value, and then the real
				// text follows.
				Assert.Equal(new[] { "profileText=", "profileText=Lions roar at dawn." }, Modified(since));
				Run("GroupViewPage.ShowLogoEditor");
				Run("LogoLayerSelector.ShowNext");
				Run("GroupViewPage.SaveImage");
				// One step of the logo's layer selector makes the saved image value 2.1.1.
				Assert.Equal("image=2.1.1", Modified(since).Last());
				// "Recruiting" while recruiting sends nothing; "Closed" sends searching=0.
				Run("GroupViewPage.ShowSearchingOption");
				Run("Dialog.OnButton1Clicked");
				Run("GroupViewPage.ShowSearchingOption");
				Run("Dialog.OnButton2Clicked");
				Assert.Equal(new[] { "profileText=", "profileText=Lions roar at dawn.", "image=2.1.1", "searching=0" }, Modified(since));
				var screen = Game.Screen();
				Assert.Contains("group.view/profileText: Lions roar at dawn.", screen);
				Assert.Contains("group.view/searching/no", screen);
				Run("GroupViewPage.ShowDeleteOption");
				Run("Dialog.OnButton1Clicked");
				Only("deleteGroup", since);
				Assert.Null(Models.group);
				Assert.Null(Models.user.group);
				Assert.False(Window.IsVisible());
			} finally {
				NoClan();
			}
		}

		/// <summary>
		/// Returns every modifyGroup sent since the count, as field=value in the order sent.
		/// </summary>
		static string[] Modified(int since) {
			return Game.Sent("modifyGroup", since).Select(q => q.Fields["field"] + "=" + q.Fields["value"]).ToArray();
		}

		[Fact]
		public void AMemberLeavesAndTheClanGoesFromTheModelsAndThePage() {
			NoClan();
			try {
				JoinIronWolves();
				Run("Window.Show group.view");
				Assert.Contains("groupMember(Clone)/memberName: Commander", Game.Screen());
				var since = Game.Count;
				// As a plain member the user cannot act on another member's row, so Wolf's action
				// is off; the user's own row, Commander, offers leaving.
				Assert.Equal("error: memberAction is inactive or not interactable\n", Press("Wolf"));
				Press("Commander");
				Assert.Equal("Leave clan", Scenes.overlay.dialog.txtTitle.text);
				Run("Dialog.OnButton1Clicked");
				Only("leaveGroup", since);
				Assert.Null(Models.group);
				Assert.Null(Models.user.group);
				// Leaving also clears the page's static copy, and the clan window falls back to
				// create and list.
				Assert.Null(GroupViewPage._group);
				Assert.False(Window.IsVisible());
				Run("Window.Show group");
				Assert.Equal(new[] { true, true, false, false }, Tabs());
			} finally {
				NoClan();
			}
		}

		[Fact]
		public void ClanEventsSetOrClearTheClan() {
			NoClan();
			// The normal refresh handler is kept so it can be put back after each event.
			var refresh = Game.server.Handlers["refresh"];
			try {
				JoinIronWolves();
				Assert.Contains("You joined [IW] Iron Wolves.", Notices());
				foreach (var (type, text) in new[] { ("dismissedFromGroupEvent", "You were dismissed from [IW] Iron Wolves."), ("deleteGroupEvent", "The clan [IW] Iron Wolves was deleted.") }) {
					// The first event removed the clan, so the user rejoins before the next one.
					if (Models.group == null) JoinIronWolves();
					// This refresh drops the clan on the server and adds to the answer one clan
					// event of the given $type that names Iron Wolves.
					Game.server.Handlers["refresh"] = (q, r) => {
						Game.server.State["group"] = null;
						Game.server.Change("user")["group"] = null;
						q.Events.Add(new JObject { ["$type"] = type, ["tag"] = "IW", ["name"] = "Iron Wolves" });
					};
					Game.Answer(new Refresh());
					Game.server.Handlers["refresh"] = refresh;
					Assert.Contains(text, Notices());
					Assert.Null(Models.group);
					Assert.Null(Models.user.group);
				}
			} finally {
				Game.server.Handlers["refresh"] = refresh;
				NoClan();
			}
		}

		[Fact]
		public void TheClanTabOfTheMessagesListsTheClansThreadsOnlyWithTheMassMailRight() {
			NoClan();
			try {
				// The boss of a new clan may mail the clan, a member who joined may not.
				CreateIronLions();
				var since = Game.Count;
				Run("Window.Show messages.group");
				// As boss of a new clan, the user reads threads as the group.
				Assert.Equal("group", Game.Sent("getThreads", since).Last().Fields["readAs"]);
				// Losing the right while the clan tab is shown shows the user's messages instead.
				Game.server.Change("group")["userRights"] = 0;
				Game.Answer(new Refresh());
				Assert.Contains("Window/title/txtTitle: Messages", Game.Screen());
				NoClan();
				JoinIronWolves();
				since = Game.Count;
				Run("Window.Show messages.group");
				// A member who joined reads as user, even on the clan tab.
				Assert.Equal("user", Game.Sent("getThreads", since).Last().Fields["readAs"]);
			} finally {
				NoClan();
			}
		}

		[Fact]
		public void WinningTheClanSectorShowsTheClanSectorLiberation() {
			NoClan();
			// The battle changes the user, the town and the battles, so all three are put back in
			// finally.
			var restore = Game.Keep("user", "town", "battles");
			try {
				JoinIronWolves();
				Run("GameController.ShowMap");
				// Region 26 is attacked from the first start position with 40 units, and the
				// battle is then left to run.
				Run("tap region26/region");
				Run("SectorDetailsPage.OnStartBattle");
				Run("tap startPosition(Clone)#1/Hexa");
				Run("BattleStartUnitPage.input = 40");
				Run("BattleStartUnitPage.OnSubmit");
				Run("BattleStartController.OnStartButtonClicked");
				Run("wait 40");
				// Up to 6 notices are skipped until the clan sector liberation screen is on top.
				for (var i = 0; i < 6 && Scenes.fullscreen.activeTag != "clanSectorLiberation"; i++) Run("FeedbackController.Next");
				Assert.Equal("clanSectorLiberation", Scenes.fullscreen.activeTag);
				// Iron Wolves listed 3 members before the user joined, so the screen counts 4.
				Assert.Contains("clanSectorLiberation/members: 4", Game.Screen());
			} finally {
				Scenes.fullscreen.Hide();
				Scenes.gameController.ShowTown();
				restore();
				NoClan();
			}
		}
	}
}
