using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using mercApp.core.actions;
using mercApp.map;
using mercApp.models;
using Newtonsoft.Json.Linq;
using prefabs;
using UnityEngine;
using Xunit;

namespace mercApp.Tests {
	public class MapTests {
		// Changes a model of the server stand-in for one test; the returned action puts it back (with a newer version).
		static Action Swap(string model, Action<JObject> change) {
			// Keep is called before the change so its copy holds the model as it was; the Refresh
			// then loads the changed model into the client before the caller goes on.
			var restore = Game.Keep(model);
			change(Game.server.Change(model));
			Game.Answer(new Refresh());
			return restore;
		}

		// Opens the map and taps there: the current region, then its sector; or the clan region.
		static void ShowSector(params string[] taps) {
			Game.Run("GameController.ShowMap");
			// Each tap is its own host command, so the first one's frames run before the next;
			// e.g. ("region1/region", "sector3") taps region 1 and then its sector 3.
			foreach (var tap in taps) Game.Run("tap " + tap);
		}

		[Fact]
		public void ToggleMapSwitchesBetweenTownAndMapAndQueuesTheMapHint() {
			Game.Start();
			// Deleting the key makes the map view count as never seen, so the toggle queues the
			// map hint checked below and then stores 1 under the key.
			PlayerPrefs.DeleteKey("mapView");
			Game.Run("GameController.ToggleMap");
			try {
				Assert.True(Scenes.map.gameObject.activeSelf);
				Assert.False(Scenes.town.gameObject.activeSelf || Scenes.battleController.gameObject.activeSelf);
				Assert.Contains("HUD/map/regionDetails/_txtInfo: Target: Region 1", Game.Screen());
				Assert.Equal(1, PlayerPrefs.GetInt("mapView"));
				Assert.Contains(Scenes.feedback.GetComponentsInChildren<TutorialFeedback>(true), f => f.GetComponentInChildren<UnityEngine.UI.Text>(true).text == "Commander, pick a sector to liberate.");
			} finally {
				// Toggling again goes back to the town, which the asserts after the finally block
				// check.
				Game.Run("GameController.ToggleMap");
			}
			Assert.True(Scenes.town.gameObject.activeSelf);
			Assert.False(Scenes.map.gameObject.activeSelf || Scenes.battleController.gameObject.activeSelf);
		}

		[Fact]
		public void ATappedRegionShowsItsColouredSectorsAndCountdownAndATappedSectorItsPage() {
			Game.Run("GameController.ShowMap");
			var regions = Scenes.map.regionContainer.GetComponentsInChildren<RegionController>();
			// These local functions read the colours at call time, so each assert sees the state
			// after the taps and refreshes before it; a sector's colour sits on its second
			// material.
			Color Sector(int i) => regions[1].sectorContainer.transform.GetChild(i).GetComponent<Renderer>().materials[1].color;
			Color Region(int i) => regions[i].region.GetComponent<Renderer>().material.color;
			// Iteration 2 makes region 2 the current one, and a dtBattleEnd of "now+600" on
			// sectors[3] gives that sector a running battle.
			var restoreUser = Swap("user", u => u["iteration"] = 2);
			var restoreMap = Swap("map", m => m["sectors"][3]["dtBattleEnd"] = "now+600");
			try {
				Assert.Contains("regionDetails/_txtInfo: Target: Region 2", Game.Screen());
				Assert.Equal((Color)new Color32(52, 229, 126, 1), Region(0));
				Assert.Equal((Color)new Color32(36, 145, 210, 1), Region(1));
				// A tap on the current region shows its sectors: liberated green, a running battle red, open blue.
				Game.Run("tap region2/region");
				Assert.Equal((Color)new Color32(52, 229, 126, 1), Sector(0));
				Assert.Equal((Color)new Color32(195, 95, 95, 1), Sector(3));
				Assert.Equal((Color)new Color32(36, 145, 210, 1), Sector(4));
				// Shifting the server time delta and running frames lets the countdown tick; the
				// pattern accepts any two-digit minutes, so the exact moment the frames land on
				// does not matter. The finally block subtracts the same 1.5 s.
				App.serverTimeDelta += TimeSpan.FromSeconds(1.5);
				Host.Commands.RunFrames();
				Assert.Matches(@"sectorDetails/_txtInfo: Target: Region 2\n.*sectorDetails/_txtCountdown: Next liberation in 23h \d\dm", Game.Screen());
				// A tap on a sector in battle shows a Dialog instead of the details; on an open one, its own units.
				Game.Run("tap region2/sectors/sector3");
				Assert.Contains("dialog/txtText: A battle is in progress.", Game.Screen());
				Assert.False(Window.IsVisible());
				Game.Run("Dialog.OnButton1Clicked");
				Game.Run("tap region2/sectors/sector4");
				Assert.Contains("sectorDetails/_txtUnitNum: 20", Game.Screen());
				// Iteration 25 makes the last region current.
				lock (Game.server.State) { Game.server.Change("user")["iteration"] = 25; Game.server.Change("map"); }
				Game.Answer(new Refresh());
				Assert.Equal((Color)new Color32(36, 145, 210, 1), Region(24));
			} finally {
				App.serverTimeDelta -= TimeSpan.FromSeconds(1.5);
				restoreUser();
				restoreMap();
				Window.Hide();
				// Regions after the first go back to display mode and region 2's sectors are
				// hidden, so other tests find the map as before. The assert after the finally
				// block checks that region 1 has the current-region blue again once the restored
				// user is loaded.
				foreach (var region in regions.Skip(1)) region.SetDisplayMode();
				regions[1].HideSectors();
				Scenes.map.sectorDetails.gameObject.SetActive(false);
				Scenes.gameController.ShowTown();
				Host.Commands.RunFrames();
			}
			Assert.Equal((Color)new Color32(36, 145, 210, 1), Region(0));
		}

		[Fact]
		public void TheMapCameraEasesToItsFocusPointAndBothCamerasRunWithoutTouches() {
			Game.Start();
			Scenes.gameController.ShowMap();
			try {
				var camera = Scenes.map.camera;
				// Forty frames let the camera ease in; its height must then lie between 54 and 56,
				// and after a FocusPoint and forty more frames it must be within 0.5 of that
				// point.
				Host.Commands.RunFrames(null, 40);
				Assert.InRange(camera.transform.localPosition.y, 54f, 56f);
				camera.FocusPoint(new Vector3(4, 20, -3));
				Host.Commands.RunFrames(null, 40);
				Assert.InRange(Vector3.Distance(camera.transform.position, new Vector3(4, 20, -3)), 0f, 0.5f);
			} finally {
				Scenes.gameController.ShowTown();
			}
			// The town camera's position is read after the switch back and must be unchanged five
			// frames later, since no touches are fed in.
			var town = Scenes.town.GetComponentInChildren<mercApp.town.CameraController>().transform.position;
			Host.Commands.RunFrames(null, 5);
			Assert.Equal(town, Scenes.town.GetComponentInChildren<mercApp.town.CameraController>().transform.position);
		}

		[Fact]
		public void ChangingASectorsOpponentCostsCoinsAfterAConfirm() {
			Game.Start();
			// Requests from before this test are skipped by passing this count to Game.Sent.
			var since = Game.Count;
			var coins = Models.user.coin;
			var restore = Game.Keep("map", "user");
			ShowSector("region1/region", "sector3");
			var icons = Scenes.window.content.GetComponentInChildren<SectorDetailsPage>()._unitContainer;
			// Builds one character per unit icon: 1 for a fully opaque icon, 0 otherwise; "110000"
			// means the first two of six icons are at full alpha.
			string Defenders() => string.Concat(icons.GetComponentsInChildren<UnityEngine.UI.Image>().Select(i => i.color.a == 1 ? 1 : 0));
			try {
				Assert.Contains("sectorDetails/_txtUnitNum: 17", Game.Screen());
				Assert.Contains("sectorDetails/_food/value: 170", Game.Screen());
				Assert.Equal("110000", Defenders());
				// Before the change: 17 units, 170 food and the first two icons lit; after the
				// paid change: 21 units, the icons "000110" and 5 coins fewer.
				Game.Run("SectorDetailsPage.OnChangeOpponent");
				Assert.Contains("dialog/txtText: Change the opponent for 5 coins?", Game.Screen());
				Game.Run("Dialog.OnButton1Clicked");
				// Only the confirm sends the request; Single also proves that exactly one
				// changeOpponent went out, with the sector id as the string field "3".
				Assert.Equal("3", Game.Sent("changeOpponent", since).Single().Fields["sectorID"]);
				Assert.Equal(coins - 5, Models.user.coin);
				Assert.Contains("sectorDetails/_txtUnitNum: 21", Game.Screen());
				Assert.Equal("000110", Defenders());
			} finally {
				Window.Hide();
				Game.Run("GameController.ShowTown");
				// The models are restored last, after the map has been left.
				restore();
			}
		}

		[Fact]
		public void ShortCoinsLeaveTheSectorAsItIs() {
			Game.Start();
			var since = Game.Count;
			// A no-op at first, so the finally block can call it even when Swap is never reached.
			Action user = () => { };
			try {
				// Coins that drop while the confirm is open lead to the coin shop.
				ShowSector("region1/region", "sector4");
				Game.Run("SectorDetailsPage.OnChangeOpponent");
				// The coins drop to 2, below the 5 the change costs, only after the confirm dialog
				// is already open.
				user = Swap("user", u => u["coin"] = 2);
				var output = Game.Run("Dialog.OnButton1Clicked");
				// The command output is passed as the failure message, so a failing run shows what
				// the host printed.
				Assert.True(Scenes.overlay.shop.gameObject.activeSelf, output);
				// Too few coins from the start: an error Dialog.
				Game.Run("SectorDetailsPage.OnChangeOpponent");
				Assert.Contains("dialog/txtText: You need 5 coins.", Game.Screen());
				// Neither path sends changeOpponent.
				Assert.Empty(Game.Sent("changeOpponent", since));
			} finally {
				// The error dialog and any dialog behind it are closed before the shop and window.
				Game.CloseDialogs();
				Scenes.overlay.shop.Hide();
				Window.Hide();
				Game.Run("GameController.ShowTown");
				user();
			}
		}

		[Fact]
		public void AttackingASectorPlacesUnitsAndSendsStartBattleWhoseAnswerPlaysThemAndEndsInADefeat() {
			// A saved defense medEvac is not pre-selected here: the click below switches it on.
			var restore = Game.Keep("user", "map", "battles") + Swap("town", t => t["defenseBoosters"] = new JArray("medEvac"));
			var since = Game.Count;
			var troopers = Models.town.units["trooper"];
			ShowSector("region1/region", "sector3");
			try {
				Game.Run("SectorDetailsPage.OnStartBattle");
				Assert.True(Scenes.battleController.battleStart.gameObject.activeSelf);
				Assert.False(Scenes.map.gameObject.activeSelf || Scenes.town.gameObject.activeSelf);
				Assert.Contains("opponentNamePlate/start: 17", Game.Screen());
				// The start position tapped as #3 opens the unit page; 5 troopers are entered and
				// submitted there, and the own name plate then counts 5 losses once medEvac is on.
				Game.Run("tap startPosition(Clone)#3/Hexa");
				Assert.Contains("Window/title/txtTitle: Position: 3", Game.Screen());
				Game.Run("BattleStartUnitPage.input = 5");
				Game.Run("BattleStartUnitPage.OnSubmit");
				Game.Run("BoosterController.OnBoosterButton medEvac");
				Assert.Contains("ownNamePlate/losses: 5", Game.Screen());
				Game.Run("BattleStartController.OnStartButtonClicked");
				// The params field is compared as an exact string, so its key order and formatting
				// matter; it carries the 5 troopers, their position and the medEvac booster
				// switched on by the click above.
				Assert.Equal("{\"sectorID\":3,\"units\":{\"trooper\":5},\"positions\":{\"trooper\":2},\"boosters\":[\"medEvac\"]}",
					Game.Sent("startBattle", since).Single().Fields["params"]);
				Assert.False(Scenes.battleController.battleStart.gameObject.activeSelf);
				Assert.Contains("battlePlay/ownNamePlate/start: 5", Game.Screen());
				Assert.Contains("battlePlay/opponentNamePlate/start: 17", Game.Screen());
				// The replay ends with a refresh, whose answer ends the battle: 5 against 17 lose, one is evacuated.
				// The notices before it (the welcome and map steps) are dismissed as a player would.
				Host.Commands.RunFrames(() => Game.Sent("refresh", since).Any());
				// At most five Next presses, stopping as soon as the fullscreen page opens, so a
				// notice that never comes cannot loop forever.
				for (var i = 0; i < 5 && !Scenes.fullscreen.gameObject.activeSelf; i++) Game.Run("FeedbackController.Next");
				Assert.Equal("battleDefeat", Scenes.fullscreen.activeTag);
				Assert.Contains("battleDefeat/rescued: 1 wounded units were evacuated.", Game.Screen());
				// 5 troopers went in and 1 was evacuated, so the town has 4 fewer.
				Assert.Equal(troopers - 4, Models.town.units["trooper"]);
			} finally {
				Window.Hide();
				Scenes.fullscreen.Hide();
				Scenes.gameController.ShowTown();
				restore();
			}
		}

		[Fact]
		public void TheUnitPageClampsToTheFreeUnitsAndZeroClearsThePosition() {
			Game.Start();
			ShowSector("region1/region", "sector2");
			Game.Run("SectorDetailsPage.OnStartBattle");
			try {
				// The free count is read before any assignment; the 9999 typed next is clamped to
				// it.
				var free = UnitClass.BATTLE.GetUnitCount();
				Game.Run("StartPositionController.OnClick");
				Game.Run("BattleStartUnitPage.input = 9999");
				Assert.Contains("battleStartUnit/input: " + free, Game.Screen());
				// A cleared field keeps the slider.
				Assert.Equal("", Game.Run("BattleStartUnitPage.input = "));
				Assert.Equal(free, Scenes.window.GetComponentInChildren<BattleStartUnitPage>().slider.value);
				Game.Run("BattleStartUnitPage.OnSubmit");
				Assert.True(Scenes.battleController.battleStart.startButton.gameObject.activeSelf);
				Assert.True(Scenes.battleController.battleStart.isTypeAssigned("trooper"));
				Game.Run("StartPositionController.OnClick");
				// Zero unassigns the position: the start button hides again and the own name plate
				// shows all free units as current.
				Game.Run("BattleStartUnitPage.input = 0");
				Game.Run("BattleStartUnitPage.OnSubmit");
				Assert.False(Scenes.battleController.battleStart.startButton.gameObject.activeSelf);
				Assert.Contains("ownNamePlate/current: " + free, Game.Screen());
			} finally {
				Window.Hide();
				Scenes.gameController.ShowTown();
			}
		}

		[Fact]
		public void TheDuelShowsTheOpponentAndAChangeCostsFuelAfterAConfirm() {
			Game.Start();
			var since = Game.Count;
			// The duel model is saved raw instead of through Keep; the finally block removes it
			// when it was absent or puts the saved object back.
			var duel = Game.server.State.GetValueOrDefault("duel");
			// An empty change only yields a restore action for the town, whose fuel the paid
			// change lowers.
			var town = Swap("town", t => { });
			try {
				Game.Run("GameController.ShowPvPDetails");
				Assert.Single(Game.Sent("getDuelOpponent", since));
				Assert.Contains("pvpDetails/_txtOpponentName: Vasquez", Game.Screen());
				Assert.Contains("pvpDetails/_txtUnitNum: 20", Game.Screen());
				Game.Run("PvPDetailsPage.OnChangeOpponent");
				// The price shown is the town's fuel production, and after the confirm exactly
				// that much fuel is gone.
				Assert.Contains("dialog/txtText: Change the opponent for " + Models.town.production.fuel + " fuel?", Game.Screen());
				var fuel = Models.town.wares.fuel;
				Game.Run("Dialog.OnButton1Clicked");
				Assert.Single(Game.Sent("changeDuelOpponent", since));
				Assert.Contains("pvpDetails/_txtOpponentName: Okafor", Game.Screen());
				Assert.Equal(fuel - Models.town.production.fuel, Models.town.wares.fuel);
				Game.Run("PvPDetailsPage.OnStartBattle");
				// The new opponent also appears on the battle start screen.
				Assert.Contains("opponentNamePlate/userContainer/username: Okafor", Game.Screen());
			} finally {
				Window.Hide();
				Scenes.gameController.ShowTown();
				if (duel == null) Game.server.State.Remove("duel"); else Game.server.State["duel"] = duel;
				town();
			}
		}

		[Fact]
		public void ARunningDuelShortFuelAndZeroRankPointsKeepTheDuelClosed() {
			Game.Start();
			var since = Game.Count;
			var handler = Game.server.Handlers["getDuelOpponent"];
			// For this part only, the handler sets a future battle end on the answer's duel; the
			// saved handler goes back in finally before the next part.
			Game.server.Handlers["getDuelOpponent"] = (q, r) => r["duel"]["dtBattleEnd"] = "now+600";
			try {
				Game.Run("GameController.ShowPvPDetails");
				Assert.Contains("dialog/txtText: A battle is in progress.", Game.Screen());
				Assert.False(Window.IsVisible());
			} finally {
				Game.server.Handlers["getDuelOpponent"] = handler;
				Game.CloseDialogs();
			}
			// Fuel of 10 is expected to be below the change price, so the page shows the shortage
			// dialog and sends nothing.
			var town = Swap("town", t => t["wares"]["fuel"] = 10);
			try {
				Game.Run("GameController.ShowPvPDetails");
				Game.Run("PvPDetailsPage.OnChangeOpponent");
				Assert.Contains("dialog/txtText: You need " + Models.town.production.fuel + " fuel.", Game.Screen());
				Assert.Empty(Game.Sent("changeDuelOpponent", since));
			} finally {
				Game.CloseDialogs();
				Window.Hide();
				town();
			}
			Assert.True(Scenes.pvpButton.activeSelf);
			// The PvP button follows the user's rank points: it hides at 0 and shows again after
			// the user is restored.
			var user = Swap("user", u => u["rankPoints"] = 0);
			try {
				Assert.False(Scenes.pvpButton.activeSelf);
			} finally {
				user();
			}
			Assert.True(Scenes.pvpButton.activeSelf);
		}

		[Fact]
		public void TheClanMissionShowsTheClanMapsStatsAndTheClanSectorChangesItsOpponent() {
			Game.Start();
			var since = Game.Count;
			var restore = Game.Keep("group", "user");
			// The group is replaced by a parsed JSON object (Json.NET accepts the single quotes)
			// with a version one above the current one, or 1 when there is none, so the client
			// takes it on the next Refresh.
			Game.server.State["group"] = JObject.Parse(@"{'version':" + (((int?)Game.server.State["group"]?["version"] ?? 0) + 1) + @",'groupID':5,'name':'Wolves','tag':'WLF','image':'1.2.3',
				'members':{'1':{'userID':1,'name':'Commander','image':'1.1.1','rank':1,'boss':true},'7':{'userID':7,'name':'Bob','image':'2.2.2','rank':3}},
				'groupMap':{'units':{'trooper2':12,'gunner':8}},
				'groupMapStats':{'faction':'rebels','total':40,'start':'now-3600','members':[{'userID':1,'ops':3,'killed':4,'lost':2},{'userID':7,'ops':5,'killed':6,'lost':1}]}}");
			try {
				Game.Answer(new Refresh());
				Game.Run("Window.Show group.mission");
				var screen = Game.Screen();
				// These numbers agree with the stats set above: the members' killed add up to 4 +
				// 6 = 10 of the total 40, a ratio of 0.25, and Bob's 6 of those 10 is 0.6; Bob is
				// listed before Commander.
				Assert.Contains("group.mission/totalRatio: " + 0.25f.ToString("P2"), screen);
				Assert.Contains("group.mission/totalProgress: 10 / 40", screen);
				Assert.Matches(@"memberStats\(Clone\)/username: Bob\n(.*\n)*.*memberStats\(Clone\)/username: Commander", screen);
				Assert.Contains("memberStats(Clone)/ratio: " + 0.6f.ToString("P1"), screen);
				Window.Hide();

				// region26 is the clan region, so no sector tap follows; its page is titled Clan
				// sector.
				ShowSector("region26/region");
				Assert.Contains("Window/title/txtTitle: Clan sector", Game.Screen());
				Assert.Contains("sectorDetails/_txtUnitNum: 20", Game.Screen());
				Game.Run("SectorDetailsPage.OnChangeOpponent");
				Game.Run("Dialog.OnButton1Clicked");
				Assert.Single(Game.Sent("changeGroupOpponent", since));
				// The clan sector sends changeGroupOpponent and never changeOpponent, and its unit
				// number goes from 20 to 24.
				Assert.Empty(Game.Sent("changeOpponent", since));
				Assert.Contains("sectorDetails/_txtUnitNum: 24", Game.Screen());
			} finally {
				// The player, its boss, deletes the clan.
				Game.Run("Window.Show group.view");
				Game.Run("press deleteGroup");
				Game.Run("Dialog.OnButton1Clicked");
				Game.Run("GameController.ShowTown");
				// restore runs after the clan is deleted, so the saved group comes back with a
				// newer version.
				restore();
			}
		}
	}
}
