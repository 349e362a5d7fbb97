/*
 * Drives battle replays, the battle reports and the town defense through the running client and
 * its test server, reading results from the screen text and the requests sent. Each test snapshots
 * Game.Count before acting, so Game.Sent(action, since) sees only its own requests, and it checks
 * lines of Game.Screen() such as "ownNamePlate/losses: 5". Server handlers or state that a test
 * changes are put back in finally, and every test ends with Leave so the client is back in town
 * with no battle or window showing.
 */
using System.Linq;
using battle;
using Host;
using mercApp.core.actions;
using Newtonsoft.Json.Linq;
using prefabs;
using Xunit;

namespace mercApp.Tests {
	public class BattleTests {
		/// <summary>
		/// xUnit builds a new instance for each test, so Game.Start runs before every one of them.
		/// </summary>
		public BattleTests() { Game.Start(); }

		// Runs game time until the replay is over (a bounded number of 50 ms frames).
		static void Replay(System.Func<bool> done) {
			Commands.RunFrames(done);
			// RunFrames stops at its bound even if done is still false, so this assert is what
			// fails a replay that never ends.
			Assert.True(done());
		}

		/// <summary>
		/// Closes the battle, shows the town and hides any open window, in that order, so no battle
		/// screen is left behind whatever return flags the test used.
		/// </summary>
		static void Leave() {
			Game.Run("BattleController.Hide");
			Scenes.gameController.ShowTown();
			Window.Hide(false);
		}

		[Fact]
		public void TheReplayRunsTheTurnsAndShowsTheVictoryWithLootThenReturnsToTheMap() {
			var since = Game.Count;
			Game.Run("GameController.ShowBattle");
			// This is battle 1 with the Map flag, so hiding it later must bring back the map, as
			// checked after the victory.
			Game.Run("BattleController.ShowBattlePlay 1 Map");
			Assert.Equal("1", Game.Sent("getBattleInfo", since).Single().Fields["battleID"]);
			Assert.Contains("ownNamePlate/start: 18", Game.Screen());
			Replay(() => Scenes.fullscreen.activeTag == "battleVictory" && Scenes.fullscreen.gameObject.activeSelf);
			var screen = Game.Screen();
			Assert.Contains("battleVictory/foodText: 120", screen);
			Assert.Contains("battleVictory/rescued: 2 wounded units were evacuated.", screen);
			Assert.Contains("ownNamePlate/losses: 5", screen);
			// The overkill on the gunner (3 left, 4 damage) counts 3 losses, not 4, and kills it.
			Assert.Contains("opponentNamePlate/losses: 13", screen);
			Assert.Contains("opponentNamePlate/current: 0", screen);
			Assert.All(Scenes.battleController.battlePlay.GetComponentsInChildren<UnitController>()
				.Where(u => u.model.partyType == BattlePartyType.OPPONENT), u => Assert.True(u.dead));
			Game.Run("BattleController.Hide");
			Assert.True(Scenes.map.gameObject.activeSelf);
			Assert.False(Scenes.fullscreen.gameObject.activeSelf);
			Leave();
		}

		[Fact]
		public void TheUnderAttackNoticeReplaysItsBattleAndADrawSendsRefresh() {
			// Answering getBattles fills the feedback with battle notices, and Last takes the
			// final under-attack one, inactive ones included.
			Game.Answer(new GetBattles());
			var notice = Scenes.feedback.GetComponentsInChildren<UnderAttackFeedback>(true).Last();
			var since = Game.Count;
			notice.ShowBattle();
			Commands.RunFrames();
			Assert.Equal("2", Game.Sent("getBattleInfo", since).Single().Fields["battleID"]);
			Assert.Contains("opponentNamePlate/userContainer/username: Raider", Game.Screen());
			// This replay is a draw: it ends by sending refresh instead of opening a victory or
			// defeat screen, so the fullscreen stays hidden.
			Replay(() => Game.Sent("refresh", since).Any());
			Assert.False(Scenes.fullscreen.gameObject.activeSelf);
			Leave();
		}

		[Fact]
		public void ALostDefenseEndsInTheDefeatWindowWithoutLoot() {
			var handler = Game.server.Handlers["getBattleInfo"];
			// Wraps the normal answer and overrides its winner, so battle 2 replays as a lost
			// defense.
			Game.server.Handlers["getBattleInfo"] = (q, r) => { handler(q, r); r["winner"] = "attacker"; };
			try {
				Scenes.battleController.ShowBattlePlay(2, BattleReturnFlag.Base);
				Commands.RunFrames();
			} finally {
				// The handler is put back after the frames that follow the request and before the
				// replay, and in finally so that an exception cannot leave the override to later
				// tests.
				Game.server.Handlers["getBattleInfo"] = handler;
			}
			Replay(() => Scenes.fullscreen.activeTag == "battleDefeat" && Scenes.fullscreen.gameObject.activeSelf);
			Assert.False(Scenes.overlay.battleDefeat.wares.activeSelf);
			Leave();
		}

		[Fact]
		public void TheReportsListTheBattlesAndARowReplaysItThenTheReportsReopen() {
			var since = Game.Count;
			Game.Run("Window.Show battleReports");
			Assert.Single(Game.Sent("getBattles", since));
			var screen = Game.Screen();
			Assert.Contains("battleEntry(Clone)/opponentName: Raider", screen);
			Assert.Contains("battleEntry(Clone)/stateButtonText: Active", screen);
			Assert.Contains("battleEntry(Clone)/opponentName: Rebels", screen);
			Assert.Contains("battleEntry(Clone)/stateButtonText: Victory", screen);
			// The row pressed is battle 2; its replay opens, and hiding it returns to the town
			// with the reports window open again.
			Game.Run("BattleEntry.OnButtonClicked");
			Assert.Equal("2", Game.Sent("getBattleInfo", since).Single().Fields["battleID"]);
			Assert.True(Scenes.battleController.battlePlay.gameObject.activeInHierarchy);
			Game.Run("BattleController.Hide");
			Assert.True(Scenes.town.gameObject.activeSelf);
			Assert.Contains("txtTitle: Battle reports", Game.Screen());
			Leave();
		}

		[Fact]
		public void LeavingTheDefenseScreenForgetsTheLastReplaysReturnFlags() {
			// Map and OPEN_REPORTS would send a replay's Hide to the map and the reports, but
			// after the defense screen Hide must show the town with no window.
			Scenes.battleController.ShowBattlePlay(Game.Answer(new GetBattleInfo(1)), BattleReturnFlag.Map | BattleReturnFlag.OPEN_REPORTS);
			Game.Run("BattleController.ShowBattleDefense");
			Game.Run("BattleController.Hide");
			Assert.True(Scenes.town.gameObject.activeSelf);
			Assert.False(Window.IsVisible());
			Leave();
		}

		[Fact]
		public void TheDefenseSavesTheResizedGroupItsPositionAndTheActiveBooster() {
			var since = Game.Count;
			// Keep returns a delegate that puts the server's town back, so the saved defense does
			// not reach other tests.
			var restore = Game.Keep("town");
			try {
				Game.Run("GameController.ShowBattle");
				Game.Run("BattleController.ShowBattleDefense");
				Assert.Contains("defenseUnitUi(Clone)/count: 8", Game.Screen());
				Game.Run("DefensePositionController.OnClick");
				var screen = Game.Screen();
				// The title counts positions from 1 while the saved params count from 0: this
				// group shows "Position: 1" and is sent as trooper2 at position 0.
				Assert.Contains("txtTitle: Position: 1", screen);
				Assert.Contains("battleDefenseUnit/input: 8", screen);
				// The group of 8 is cut to 5 and medEvac is activated before saving, so the sent
				// params carry units 5 and boosters ["medEvac"].
				Game.Run("BattleDefenseUnitPage.slider = 5");
				Game.Run("BattleDefenseUnitPage.OnSubmit");
				Game.Run("BoosterController.OnBoosterButton medEvac");
				Game.Run("BattleDefenseController.OnSaveButtonClicked");
				var p = JObject.Parse(Game.Sent("setTownDefense", since).Single().Fields["params"]);
				Assert.Equal(5, (int)p["units"]["trooper2"]);
				Assert.Equal(0, (int)p["positions"]["trooper2"]);
				Assert.Equal(new[] { "medEvac" }, p["boosters"].Values<string>());
				screen = Game.Screen();
				Assert.Contains("defenseUnitUi(Clone)/count: 5", screen);
				Assert.Contains("battleDefence/saveStateImage: saved", screen);
			} finally {
				restore();
				Leave();
			}
		}

		[Fact]
		public void ADefenseGroupSetToZeroIsRemovedAnEmptyPositionGetsANewOneAndNoUnitsRefuse() {
			Game.Run("GameController.ShowBattle");
			Game.Run("BattleController.ShowBattleDefense");
			Game.Run("DefensePositionController.OnClick");
			// A group set to 0 is removed rather than kept empty, and afterwards the nameplate's
			// current count reads 8.
			Game.Run("BattleDefenseUnitPage.slider = 0");
			Game.Run("BattleDefenseUnitPage.OnSubmit");
			Assert.DoesNotContain("defenseUnitUi(Clone)/count", Game.Screen());
			Assert.Contains("battleDefence/ownNamePlate/current: 8", Game.Screen());
			Game.Run("DefensePositionController.OnClick");
			// A new group on the now empty position cannot be set to 0, because the slider starts
			// at 1.
			Assert.Equal(1, Scenes.window.GetComponentInChildren<BattleDefenseUnitPage>().slider.minValue);
			Game.Run("BattleDefenseUnitPage.input = 3");
			Game.Run("BattleDefenseUnitPage.OnSubmit");
			Assert.Contains("defenseUnitUi(Clone)/count: 3", Game.Screen());
			var restore = Game.Keep("town");
			// With no trooper2 left on the server and the client refreshed, the position refuses
			// with a notice instead of opening its page.
			Game.server.Change("town")["units"]["trooper2"] = 0;
			Game.Answer(new Refresh());
			try {
				Game.Run("DefensePositionController.OnClick");
				Assert.Contains("You have no defense units.", Game.Screen());
			} finally {
				restore();
				Game.CloseDialogs();
				Leave();
			}
		}

		[Fact]
		public void ABoosterWithoutChargesOpensItsPageWhichBuysChargesUnlessCoinsAreShort() {
			var since = Game.Count;
			var restore = Game.Keep("user");
			try {
				Game.Run("GameController.ShowBattle");
				Game.Run("BattleController.ShowBattleDefense");
				Game.Run("BoosterController.OnBoosterButton healthDefensive");
				Assert.Contains("txtTitle: Armour", Game.Screen());
				Game.Run("BattleBoosterPage.input = 3");
				// At 60 coins for 3 charges, 20 each, the submit sends no buyBoosterItem, and the
				// shop overlay is then closed by hand before 2 charges are tried.
				Assert.Contains("battleBooster/coinAmount: 60", Game.Screen());
				Game.Run("BattleBoosterPage.OnSubmit");
				Assert.Empty(Game.Sent("buyBoosterItem", since));
				Scenes.overlay.shop.gameObject.SetActive(false);
				Game.Run("BattleBoosterPage.input = 2");
				Game.Run("BattleBoosterPage.OnSubmit");
				// Two charges go through: one buyBoosterItem carrying type and charges, the new
				// charges shown on the booster and the page closed.
				var buy = Game.Sent("buyBoosterItem", since).Single();
				Assert.Equal("healthDefensive", buy.Fields["type"]);
				Assert.Equal("2", buy.Fields["charges"]);
				Assert.Contains("booster/healthDefensive/charges: 2", Game.Screen());
				Assert.False(Window.IsVisible());
			} finally {
				restore();
				Leave();
			}
		}
	}
}
