/*
 * Checks how the events in an answer become notices in the feedback overlay, how tutorial steps
 * show once and are remembered in PlayerPrefs, and how sound sources follow events and settings.
 * Events injects events by wrapping the refresh handler for one Refresh, Drain clears what the
 * feedback holds so a test starts from an empty queue, and Shown names the notice on top. Tests
 * that touch tutorial steps save the STEPS keys first and put them back in finally, because the
 * prefs outlive a test.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using mercApp.core.actions;
using mercApp.models;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace mercApp.Tests {
	public class NoticesTests {
		/// <summary>
		/// The tutorial-step PlayerPrefs keys that SaveSteps and RestoreSteps cover.
		/// </summary>
		static readonly string[] STEPS = { "welcome", "clanSector.solo", "clanSector.grouped", "mapView", "victory", "group" };

		// Dismisses what the feedback shows or queues, so a test sees its own notices.
		static void Drain() {
			// Capped at 30 presses so a notice that keeps the feedback open cannot hang the test;
			// the frame after each press lets the next notice come in.
			for (var i = 0; i < 30 && Scenes.feedback.gameObject.activeSelf; i++) {
				Scenes.feedback.Next();
				Commands.RunFrames(null, 1);
			}
		}

		static string Shown() {
			var c = Scenes.feedback.showContainer.transform;
			// Null when the feedback is hidden or shows nothing; otherwise the first shown child's
			// name without the "(Clone)" suffix.
			return Scenes.feedback.gameObject.activeSelf && c.childCount > 0 ? c.GetChild(0).name.Replace("(Clone)", "") : null;
		}

		// Runs a refresh whose answer carries these events.
		static void Events(params string[] events) {
			var refresh = Game.server.Handlers["refresh"];
			// The wrapper runs the saved handler first and then adds each parsed event to
			// q.Events, so the answer is a normal refresh plus these events.
			Game.server.Handlers["refresh"] = (q, r) => { refresh(q, r); foreach (var e in events) q.Events.Add(JObject.Parse(e)); };
			try {
				Game.Answer(new Refresh());
			} finally {
				Game.server.Handlers["refresh"] = refresh;
			}
		}

		/// <summary>
		/// An absent key is kept as null, so RestoreSteps deletes it instead of writing 0.
		/// </summary>
		static Dictionary<string, int?> SaveSteps() { return STEPS.ToDictionary(k => k, k => PlayerPrefs.HasKey(k) ? PlayerPrefs.GetInt(k) : (int?)null); }

		static void RestoreSteps(Dictionary<string, int?> saved) {
			foreach (var kv in saved) if (kv.Value == null) PlayerPrefs.DeleteKey(kv.Key); else PlayerPrefs.SetInt(kv.Key, kv.Value.Value);
		}

		[Fact]
		public void AnAnswersEventsQueueNoticesThatShowOneAtATime() {
			Game.Start();
			Drain();
			// Seven events go in: the first notice shows at once and the rest wait in the queue.
			Events("{'$type':'hasBeenAttackedEvent'}", "{'$type':'questEvent','quest':{'questID':2,'level':1,'progress':1,'required':3}}",
				"{'$type':'achievementEvent','achievement':{'acvID':1,'stage':1}}", "{'$type':'rankUpEvent','newRank':3}",
				"{'$type':'unlockResearchEvent','type':'engineer'}", "{'$type':'battleStartEvent','battleStart':{'battleID':5,'dtEnd':'now-60'}}",
				"{'$type':'battleStartEvent','battleStart':{'battleID':6,'dtEnd':'now+600'}}");
			Assert.Contains("showContainer/messageFeedback(Clone)/text: Your town was attacked by a " + Models.i18n.Get("rank_" + Models.user.rank), Game.Screen());
			// A message added after the events queues behind them.
			Scenes.feedback.AddFeedbackMessage("Hello");
			var shown = new List<string> { Shown() };
			for (var i = 0; i < 6; i++) {
				Game.Run("FeedbackController.Next");
				shown.Add(Shown());
			}
			// Six presses walk the queue: the battle start ending at "now-60" yields no notice, so
			// only battle 6 shows as underAttackFeedback, and the Hello message comes last.
			Assert.Equal(new[] { "messageFeedback", "questFeedback", "achievementFeedback", "rankUpFeedback", "unlockResearchFeedback", "underAttackFeedback", "messageFeedback" }, shown);
			Assert.Contains("showContainer/messageFeedback(Clone)/text: Hello", Game.Screen());
			Game.Run("FeedbackController.Next");
			// One more press empties the queue.
			Assert.Null(Shown());
		}

		[Fact]
		public void ALiberationWindowGoesFirstAndDropsTheBattleResult() {
			Game.Start();
			var steps = SaveSteps();
			Drain();
			try {
				Events("{'$type':'rankUpEvent','newRank':2}", "{'$type':'battleEndEvent','battleEnd':{'isWinner':true,'loot':{'food':1500,'buildingMat':0,'fuel':0,'ammo':0},'medEvac':0}}",
					"{'$type':'clearMapEvent','townMapStats':{'iteration':2,'killed':40,'lost':3,'ops':7,'duration':3600,'rewards':{'food':1500}}}");
				// Although the rank-up and battle end come first, the liberation page opens first;
				// its 1500 food shows as "1.50k Food".
				Assert.Equal("sectorLiberation", Scenes.fullscreen.activeTag);
				Assert.Contains("sectorLiberation/rewards: 1.50k Food", Game.Screen());
				Game.Run("press sectorLiberation/closeButton");
				Assert.False(Scenes.fullscreen.gameObject.activeSelf);
				// After closing it, no battle victory overlay appears: the battle result was
				// dropped, and only the queued rank-up is left.
				Assert.False(Scenes.overlay.battleVictory.gameObject.activeSelf);
				Assert.Equal("rankUpFeedback", Shown());
				Game.Run("FeedbackController.Next");
				Assert.Null(Shown());
			} finally {
				RestoreSteps(steps);
			}
		}

		[Fact]
		public void TutorialStepsShowOnceUntilTheTutorialIsReset() {
			Game.Start();
			var steps = SaveSteps();
			var onMap = Scenes.map.gameObject.activeSelf;
			Drain();
			try {
				Game.Run("GameController.ResetTutorial");
				Assert.Contains("dialog/txtText: Tutorial has been reset.", Game.Screen());
				Game.Run("Dialog.OnButton1Clicked");
				// The reset deletes the welcome key, so the Refresh that follows starts the
				// welcome steps.
				Assert.False(PlayerPrefs.HasKey("welcome"));
				Game.server.Change("user");
				Game.Answer(new Refresh());
				Assert.Contains("tutorialFeedback(Clone)/text: Welcome, Commander! This is your town.", Game.Screen());
				Game.Run("FeedbackController.Next");
				Game.Run("FeedbackController.Next");
				Assert.Contains("tutorialFeedback(Clone)/text: Recruit units in the barracks.", Game.Screen());
				Game.Run("FeedbackController.Next");
				// Finishing the welcome steps stores 1 under welcome.
				Assert.Equal(1, PlayerPrefs.GetInt("welcome"));
				Game.Run("GameController.ShowMap");
				Assert.Contains("tutorialFeedback(Clone)/text: Commander, pick a sector to liberate.", Game.Screen());
				Game.Run("FeedbackController.Next");
				Game.Run("GameController.ShowMap");
				// The second ShowMap shows no notice, because the map step is already stored as
				// seen.
				Assert.Null(Shown());
			} finally {
				RestoreSteps(steps);
				// Goes back to whichever view was open before the test, then drains anything that
				// queued.
				Game.Run(onMap ? "GameController.ShowMap" : "GameController.ShowTown");
				Drain();
			}
		}

		[Fact]
		public void SoundsMusicAndAmbiencePlayOnTheirSourcesAndFollowTheSettings() {
			Game.Start();
			var sound = Scenes.sound;
			AudioSource Source(AudioSource parent, string name) { return parent.GetComponentsInChildren<AudioSource>().First(a => a != parent && a.name == name); }
			// Every sound source is stopped first, so isPlaying below reflects only this test's
			// calls.
			foreach (var a in sound.soundSource.GetComponentsInChildren<AudioSource>()) a.Stop();
			Game.Run("SoundController.PlayButtonClickSound");
			Assert.True(Source(sound.soundSource, "buttonClick").isPlaying);
			Assert.False(Source(sound.soundSource, "coinsSpent").isPlaying);

			var restore = Game.Keep("user");
			try {
				var user = Game.server.Change("user");
				// More coins and one more unread message in the refreshed user play the coinsSpent
				// and newMessage sounds.
				user["coin"] = (int)user["coin"] + 5;
				user["numUnreadMessages"] = (int)user["numUnreadMessages"] + 1;
				Game.Answer(new Refresh());
				Assert.True(Source(sound.soundSource, "coinsSpent").isPlaying);
				Assert.True(Source(sound.soundSource, "newMessage").isPlaying);
			} finally {
				restore();
			}

			Game.Run("Window.Show settings");
			try {
				// Each click toggles its setting; with sound and music off, the music, ambience
				// and newMessage sources stop, and the finally block clicks both again.
				Game.Run("settings/sound/SettingsEntity.OnButtonClicked");
				Game.Run("settings/music/SettingsEntity.OnButtonClicked");
				Assert.False(Source(sound.musicSource, "default").isPlaying);
				Assert.False(Source(sound.ambientSource, "default").isPlaying);
				Assert.False(Source(sound.soundSource, "newMessage").isPlaying);
			} finally {
				Game.Run("settings/sound/SettingsEntity.OnButtonClicked");
				Game.Run("settings/music/SettingsEntity.OnButtonClicked");
				Game.Run("Window.Hide");
			}
			// With both settings toggled back, music and ambience play again.
			Assert.True(Source(sound.musicSource, "default").isPlaying);
			Assert.True(Source(sound.ambientSource, "default").isPlaying);
		}
	}
}
