using System;
using System.Linq;
using System.Reflection;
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
			var saved = Game.server.State[model]?.DeepClone() as JObject;
			change(Game.server.Change(model));
			Game.Answer(new Refresh());
			return () => {
				saved["version"] = (int)Game.server.State[model]["version"] + 1;
				Game.server.State[model] = saved;
				Game.Answer(new Refresh());
			};
		}

		static void ShowSector(int sectorID) {
			Window.Show<SectorDetailsPage>("sectorDetails", p => p.SetData(sectorID));
			Host.Commands.RunFrames();
		}

		static bool Active(GameObject go) { return go.activeSelf; }

		[Fact]
		public void ToggleMapSwitchesBetweenTownAndMapAndQueuesTheMapHint() {
			Game.Start();
			PlayerPrefs.DeleteKey("mapView");
			Game.Run("GameController.ToggleMap");
			try {
				Assert.True(Active(Scenes.map.gameObject));
				Assert.False(Active(Scenes.town.gameObject) || Active(Scenes.battleController.gameObject));
				Assert.Contains("HUD/map/regionDetails/_txtInfo: Target: Region 1", Game.Screen());
				Assert.Equal(1, PlayerPrefs.GetInt("mapView"));
				Assert.Contains(Scenes.feedback.GetComponentsInChildren<TutorialFeedback>(true), f => f.GetComponentInChildren<UnityEngine.UI.Text>(true).text == "Commander, pick a sector to liberate.");
			} finally {
				Game.Run("GameController.ToggleMap");
			}
			Assert.True(Active(Scenes.town.gameObject));
			Assert.False(Active(Scenes.map.gameObject) || Active(Scenes.battleController.gameObject));
		}

		[Fact]
		public void TheMapColoursRegionsAndSectorsAndCountsDownToTheNextLiberation() {
			Game.Start();
			Scenes.gameController.ShowMap();
			Host.Commands.RunFrames();
			var regions = Scenes.map.regionContainer.GetComponentsInChildren<RegionController>();
			Color Sector(int i) => regions[1].sectorContainer.transform.GetChild(i).GetComponent<Renderer>().materials[1].color;
			Color Region(int i) => regions[i].region.GetComponent<Renderer>().material.color;
			var restoreUser = Swap("user", u => u["iteration"] = 2);
			var restoreMap = Swap("map", m => m["sectors"][3]["dtBattleEnd"] = "now+600");
			try {
				Assert.Contains("regionDetails/_txtInfo: Target: Region 2", Game.Screen());
				Assert.Equal((Color)new Color32(52, 229, 126, 1), Region(0));
				Assert.Equal((Color)new Color32(36, 145, 210, 1), Region(1));
				// The current region's sectors: liberated green, a running battle red, open blue.
				typeof(MapController).GetMethod("ShowRegionDetails", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Scenes.map, new object[] { regions[1] });
				Assert.Equal((Color)new Color32(52, 229, 126, 1), Sector(0));
				Assert.Equal((Color)new Color32(195, 95, 95, 1), Sector(3));
				Assert.Equal((Color)new Color32(36, 145, 210, 1), Sector(4));
				App.serverTimeDelta += TimeSpan.FromSeconds(1.5);
				Host.Commands.RunFrames();
				Assert.Matches(@"sectorDetails/_txtInfo: Target: Region 2\n.*sectorDetails/_txtCountdown: Next liberation in 23h \d\dm", Game.Screen());
			} finally {
				App.serverTimeDelta -= TimeSpan.FromSeconds(1.5);
				restoreUser();
				restoreMap();
				regions[1].SetDisplayMode();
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
				Host.Commands.RunFrames(null, 40);
				Assert.InRange(camera.transform.localPosition.y, 54f, 56f);
				camera.FocusPoint(new Vector3(4, 20, -3));
				Host.Commands.RunFrames(null, 40);
				Assert.InRange(Vector3.Distance(camera.transform.position, new Vector3(4, 20, -3)), 0f, 0.5f);
			} finally {
				Scenes.gameController.ShowTown();
			}
			var town = Scenes.town.GetComponentInChildren<mercApp.town.CameraController>().transform.position;
			Host.Commands.RunFrames(null, 5);
			Assert.Equal(town, Scenes.town.GetComponentInChildren<mercApp.town.CameraController>().transform.position);
		}

		[Fact]
		public void ChangingASectorsOpponentCostsCoinsAfterAConfirm() {
			Game.Start();
			var since = Game.Count;
			var coins = Models.user.coin;
			var map = Game.server.State["map"].DeepClone();
			ShowSector(3);
			try {
				Assert.Contains("sectorDetails/_txtUnitNum: 17", Game.Screen());
				Assert.Contains("sectorDetails/_food/value: 170", Game.Screen());
				Game.Run("SectorDetailsPage.OnChangeOpponent");
				Assert.Contains("dialog/txtText: Change the opponent for 5 coins?", Game.Screen());
				Game.Run("Dialog.OnButton1Clicked");
				Assert.Equal("3", Game.Sent("changeOpponent", since).Single().Fields["sectorID"]);
				Assert.Equal(coins - 5, Models.user.coin);
				Assert.Contains("sectorDetails/_txtUnitNum: 21", Game.Screen());
			} finally {
				Window.Hide();
				map["version"] = (int)Game.server.State["map"]["version"] + 1;
				Game.server.State["map"] = (JObject)map;
				Game.server.Change("user")["coin"] = coins;
				Game.Answer(new Refresh());
			}
		}

		[Fact]
		public void ShortCoinsARunningBattleAndTheClanSectorTakeTheirOwnWays() {
			Game.Start();
			var since = Game.Count;
			var restore = Swap("map", m => m["sectors"][5]["dtBattleEnd"] = "now+600");
			try {
				// A running battle shows a Dialog instead of the details.
				typeof(MapController).GetMethod("ShowSectorDetails", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Scenes.map, new object[] { 5 });
				Assert.Contains("dialog/txtText: A battle is in progress.", Game.Screen());
				Assert.False(Window.IsVisible());
				Game.Run("Dialog.OnButton1Clicked");

				// Coins that drop while the confirm is open lead to the coin shop.
				ShowSector(4);
				Game.Run("SectorDetailsPage.OnChangeOpponent");
				var coins = Models.user.coin;
				Models.user.coin = 2;
				var output = Game.Run("Dialog.OnButton1Clicked");
				Assert.True(Scenes.overlay.shop.gameObject.activeSelf || output.Contains("shop_coins"), output);
				// Too few coins from the start: an error Dialog.
				Game.Run("SectorDetailsPage.OnChangeOpponent");
				Models.user.coin = coins;
				Assert.Contains("dialog/txtText: You need 5 coins.", Game.Screen());
				Assert.Empty(Game.Sent("changeOpponent", since));
			} finally {
				Scenes.overlay.dialog.SlideOut();
				Scenes.overlay.shop.Hide();
				Window.Hide();
				restore();
			}
		}
	}
}
