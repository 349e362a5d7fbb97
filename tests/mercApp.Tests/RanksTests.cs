using System;
using System.Linq;
using Host;
using mercApp.core.actions;
using mercApp.models;
using prefabs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace mercApp.Tests {
	public class RanksTests {
		/// <summary>
		/// The first component of that type under the open window's content, or null when there is
		/// none.
		/// </summary>
		static T Shown<T>() where T : Component { return Scenes.window.content.GetComponentInChildren<T>(); }

		[Fact]
		public void RankingsAskForEachTypeAndMonthAndARowOpensItsProfile() {
			Game.Start();
			var since = Game.Count;
			Game.Run("Window.Show rankings");
			Game.Run("Window.Show rankings.hof");
			Game.Run("ListBox.Select 2");
			// Each getRanking's type and month index are joined: the rankings page asks for battle
			// at 0, the hall of fame for hof at 0, and choosing list entry 2 asks for hof at 2.
			Assert.Equal(new[] { "battle0", "hof0", "hof2" }, Game.Sent("getRanking", since).Select(q => q.Fields["type"] + q.Fields["yearMonthIndex"]));
			var screen = Game.Screen();
			Assert.Contains("rankings.hof/ddlMonth/txtTitle: 2026-01", screen);
			Assert.Contains("rankings.hof/myRank/_textTop: Commander", screen);
			Assert.Contains("rankings.hof/myRank/_textPosition: 3", screen);
			Assert.Contains("rankings.hof/scrollArea/content/rankingEntry(Clone)/_textBottom: [IW] Iron Wolves", screen);
			Game.Run("press rankings.hof/scrollArea/content/rankingEntry(Clone)#1/_button");
			// Pressing row #1 asks for that user's profile by id, sent as the string "3".
			Assert.Equal("3", Game.Sent("getUser", since).Single().Fields["userID"]);
			Game.Run("Window.Hide");
		}

		[Fact]
		public void WithoutAClanTheOwnClanRowSaysSoAndOnlyHallsOfFameHaveMonths() {
			Game.Start();
			var restore = Game.Keep("group");
			// The group is null only while the page opens; restore runs right after, and the page,
			// already built without a clan, keeps its no-clan row.
			Game.server.State["group"] = null;
			try {
				Game.Run("Window.Show rankings.group");
			} finally {
				restore();
			}
			var page = Shown<RankingsPage>();
			Assert.Equal("-", page._myRank._textPosition.text);
			Assert.Equal(Models.i18n.Get("ranking.noGroup"), page._myRank._textTop.text);
			Assert.Equal("Founder: Wolf", page._contentContainer.GetComponentInChildren<RankingEntry>()._textMiddle.text);
			// The month dropdown is hidden, as only halls of fame have months.
			Assert.False(page._ddlMonth.gameObject.activeSelf);
			Game.Run("Window.Hide");
		}

		[Fact]
		public void RanksShowTheLadderAndTheProgressToTheNextRank() {
			Game.Start();
			var restore = Game.Keep("user");
			try {
				Game.Run("Window.Show ranks");
				var user = Game.server.Change("user");
				// With rank 2 and 150 rank points, the page shows 50 / 200, and both the page's
				// bar and the HUD's rank bar sit at 25, since 50 of 200 is 25 percent.
				user["rank"] = 2;
				user["rankPoints"] = 150;
				Game.Answer(new Refresh());
				var items = Shown<RanksPage>().GetComponentsInChildren<RankItem>();
				// One item per rank in the con model; the current rank's item has the highlight
				// colour, which differs from its neighbour's.
				Assert.Equal(Models.con.ranks.Count, items.Length);
				Assert.Contains("ranks/rankPoints: 50 / 200", Game.Screen());
				Assert.Contains("ranks/rightCol/rankItem(Clone)/rankName: Marshal", Game.Screen());
				Assert.Equal((Color)new Color32(0, 170, 61, 255), items[1].GetComponent<Image>().color);
				Assert.NotEqual(items[1].GetComponent<Image>().color, items[0].GetComponent<Image>().color);
				Assert.Equal(25, Shown<RanksPage>().progress.value);
				Assert.Equal(25, Scenes.hud.GetComponentInChildren<RankBar>().slider.value);
				// At the highest rank the highlight moves on and the step shows full.
				user = Game.server.Change("user");
				// At the last rank, 50500 points show as 500 / 500, the highlight moves to that
				// rank's item and the progress is 100.
				user["rank"] = Models.con.ranks.Count;
				user["rankPoints"] = 50500;
				Game.Answer(new Refresh());
				Assert.Contains("ranks/rankPoints: 500 / 500", Game.Screen());
				Assert.Equal((Color)new Color32(0, 170, 61, 255), items[9].GetComponent<Image>().color);
				Assert.NotEqual(items[9].GetComponent<Image>().color, items[1].GetComponent<Image>().color);
				Assert.Equal(100, Shown<RanksPage>().progress.value);
			} finally {
				restore();
				Game.Run("Window.Hide");
			}
		}

		[Fact]
		public void QuestsListTheUsersQuestsAndAreMarkedReadOnlyWhenSomeAreUnread() {
			Game.Start();
			var since = Game.Count;
			// The unread count is set on the client model directly: at 0, opening the page sends
			// no markQuestsRead; at 2, it sends one and the count drops to 0.
			Models.user.numUnreadQuests = 0;
			Game.Run("Window.Show quests");
			Game.Run("Window.Hide");
			Assert.Empty(Game.Sent("markQuestsRead", since));
			Models.user.numUnreadQuests = 2;
			Game.Run("Window.Show quests");
			Assert.Single(Game.Sent("markQuestsRead", since));
			Assert.Equal(0, Models.user.numUnreadQuests);
			var screen = Game.Screen();
			Assert.Contains("questEntity(Clone)/_textTitle: Liberate sectors(1)", screen);
			Assert.Contains("questEntity(Clone)/progress/text: 1 / 3", screen);
			Assert.Contains("questEntity(Clone)/_textRewardVal: 5", screen);
			Game.Run("Window.Hide");

			// The daily quest, done by its last collection, starts again at its level; the page opens as before.
			var restore = Game.Keep("user", "town", "wares", "con");
			try {
				// With progress at 2 of 3, one collection by tapping fuel finishes the daily
				// quest, which then shows 0 / 3 with the same reward of 5.
				lock (Game.server.State) Game.server.Change("user")["quests"]["2"]["progress"] = 2;
				Game.Answer(new Refresh());
				Game.Run("tap fuel/icon");
				Game.Run("Window.Show quests");
				screen = Game.Screen();
				Assert.Contains("questEntity(Clone)/_textTitle: Daily collection", screen);
				Assert.Contains("questEntity(Clone)/progress/text: 0 / 3", screen);
				Assert.Contains("questEntity(Clone)/_textRewardVal: 5", screen);
				Game.Run("Window.Hide");
				// An achievement's single reward is that of each of its stages (the quest's row holds it behind the achievement's icon).
				lock (Game.server.State) Game.server.Change("con")["achievements"]["1"]["coinRewards"] = new Newtonsoft.Json.Linq.JArray(7);
				Game.Answer(new Refresh());
				Game.Run("Window.Show quests");
				Assert.Contains(Scenes.window.GetComponentsInChildren<QuestEntity>(), q => q._textRewardVal.text == "7");
			} finally {
				restore();
				Game.Run("Window.Hide");
			}
		}

		[Fact]
		public void AchievementsListTheUsersRowsAndBarsAndAreMarkedRead() {
			Game.Start();
			var since = Game.Count;
			// One unread achievement makes opening the page send markAchievementsRead once.
			Models.user.numUnreadAchievements = 1;
			Game.Run("Window.Show achievements");
			Assert.Single(Game.Sent("markAchievementsRead", since));
			var page = Shown<AchievementsPage>();
			Assert.Equal(new[] { "Liberator", "Builder" }, page.GetComponentsInChildren<AchievementEntity>().Select(e => e._textTitle.text));
			Assert.Contains("achievements/progressStages/text: Stages: 0 / 6", Game.Screen());
			// A bar without a text leaves the next bar's text in place.
			Game.Run("Window.Hide");
			// The stages bar's text object is hidden and the score text blanked before the page
			// opens again.
			var stages = page.progressStages.GetComponentInChildren<Text>(true);
			var score = page.progressScore.GetComponentInChildren<Text>(true);
			stages.gameObject.SetActive(false);
			score.text = "";
			try {
				Game.Run("Window.Show achievements");
				Assert.StartsWith("Score: ", score.text);
			} finally {
				// The stages text is turned back on in finally so later tests see it.
				stages.gameObject.SetActive(true);
				Game.Run("Window.Hide");
			}
		}

		[Fact]
		public void ProfileAndClanAchievementsShowInADialog() {
			Game.Start();
			// Carla's second row, and Iron Wolves' row on its clan page.
			Game.Run("UserHelpers.DisplayProfile 3");
			Game.Run("profileAchievement(Clone)#2/ProfileAchievement.OnClick");
			Assert.Equal("Reach headquarters level 10.", Scenes.overlay.dialog.txtText.text);
			Game.Run("Dialog.OnButton1Clicked");
			// Clan 7's profile has a single achievement row, whose click shows its title and text.
			Game.Run("GroupHelpers.DisplayProfile 7");
			Game.Run("GroupAchievement.OnClick");
			Assert.Equal("Clan warrior", Scenes.overlay.dialog.txtTitle.text);
			Assert.Equal("Win 1 clan battles.", Scenes.overlay.dialog.txtText.text);
			Game.Run("Dialog.OnButton1Clicked");
			Game.Run("Window.Hide");
		}

		[Fact]
		public void NewsShowDateTitleAndTextWhileTheLoadingIndicatorShowsTheRequest() {
			Game.Start();
			var since = Game.Count;
			// Running GetNews with no callback shows the loading indicator until frames process
			// the answer.
			new GetNews().Run();
			Assert.True(Scenes.overlay.loadingIndicator.gameObject.activeSelf);
			Commands.RunFrames();
			Assert.False(Scenes.overlay.loadingIndicator.gameObject.activeSelf);
			Game.Run("Window.Show news");
			// Two getNews requests: the one run directly and the one from opening the page.
			Assert.Equal(2, Game.Sent("getNews", since).Count);
			var page = Shown<NewsPage>();
			Assert.Equal("Spring offensive", page._textHeadline.text);
			Assert.Equal("New sectors are open for liberation.", page._txtNews.text);
			// The shown date must parse to a time within the last two hours.
			Assert.InRange(DateTime.Parse(page._txtDate.text), DateTime.Now.AddHours(-2), DateTime.Now);
			Game.Run("Window.Hide");
		}
	}
}
