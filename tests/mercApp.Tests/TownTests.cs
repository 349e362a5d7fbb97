/*
 * Exercises the town: buildings and their menus, upgrades, buying missing wares, collecting wares,
 * research, recruiting, the job list and the ShortNum formatter. Restoring keeps the server's
 * town, user and wares and the client's clock offset. It then hides the window, shop, dialogs and
 * building menu before restoring them. SetServer replaces one value in a server model and answers
 * a refresh so the client sees it. Timed jobs are finished by adding to App.serverTimeDelta and
 * running frames instead of waiting.
 */
using System;
using System.Linq;
using Host;
using mercApp.core;
using mercApp.core.actions;
using mercApp.models;
using mercApp.town;
using prefabs;
using UnityEngine;
using Xunit;

namespace mercApp.Tests {
	public class TownTests {
		// Runs the body, then closes what it opened, puts back the server's town, user and wares, and refreshes.
		static void Restoring(Action body) {
			var restore = Game.Keep("town", "user", "wares");
			// The clock offset is saved because tests advance it to finish jobs.
			var delta = App.serverTimeDelta;
			try {
				body();
			} finally {
				App.serverTimeDelta = delta;
				Window.Hide(false);
				Scenes.overlay.shop.Hide();
				Game.CloseDialogs();
				Scenes.hud.HideBuildingMenu();
				restore();
			}
		}

		static void SetServer(string model, string path, int value) {
			// SelectToken finds the value by a JSON path such as wares.buildingMat; a missing path
			// returns null and the call fails.
			Game.server.Change(model).SelectToken(path).Replace(value);
			Game.Answer(new Refresh());
		}

		[Fact]
		public void TheTownShowsItsBuildingsWaresIconsResourcesAndRank() {
			Game.Start();
			// Buildings are keyed by tag, including inactive ones.
			var town = Scenes.town.GetComponentsInChildren<BuildingController>(true).ToDictionary(b => b.tag);
			Assert.True(town["main"]._built.activeSelf);
			Assert.True(town["den"]._ruin.activeSelf);
			Assert.Equal(Models.town.buildings["main"].level.ToString(), town["main"].infoText.text);
			var fuel = town["fuel"].GetComponentInChildren<WaresIcon>(true);
			Assert.True(fuel.gameObject.activeSelf);
			// The fuel building shows its wares icon with the green mesh, while the food bonus
			// building shows none.
			Assert.Equal("greenMesh", fuel.GetComponent<MeshFilter>().mesh.name);
			Assert.False(town["food_bonus"].GetComponentInChildren<WaresIcon>(true).gameObject.activeSelf);
			var screen = Game.Screen();
			Assert.Contains("ResourceBar/txtBuildingMat: " + Utilities.ShortNum(Models.town.wares.buildingMat), screen);
			// P0 formats the fraction as a whole percentage, for example 0.75 as 75 %, with
			// spacing set by the culture.
			Assert.Contains("ResourceBar/txtEnergy: " + Models.town.energyLevel.ToString("P0"), screen);
			Assert.Same(Models.con.GetRankSprite(Models.user.rank), Scenes.hud.GetComponentInChildren<RankBar>().image.sprite);
		}

		[Fact]
		public void SelectingABuildingOpensItsMenuWhosePagesOpenFromThere() {
			Restoring(() => {
				Game.Run("tap town/barracks");
				Assert.Contains("buildingMenu/title: Barracks", Game.Screen());
				// The selected building is tinted grey, 0.6 on each colour channel.
				Assert.Equal(new Color(0.6f, 0.6f, 0.6f, 1), Scenes.town.transform.Find("barracks").GetComponent<Renderer>().material.color);
				Game.Run("BuildingMenu.OnPageButtonClick");
				Assert.False(Scenes.hud.buildingMenu.gameObject.activeSelf);
				Assert.Contains("Window/title/txtTitle: Offense", Game.Screen());
				Game.Run("HeadUpDisplayController.ShowBuildingMenu main");
				Assert.False(Window.IsVisible());
				// The main building's menu opens no window and has no page button.
				Assert.False(Scenes.hud.buildingMenu.pageButton.activeSelf);
				Game.Run("HeadUpDisplayController.HideBuildingMenu");
				Assert.False(Scenes.hud.buildingMenu.gameObject.activeSelf);
			});
		}

		[Fact]
		public void TheUpgradePageUpgradesABuildingAndFinishesTheUpgrade() {
			Restoring(() => {
				var level = Models.town.buildings["main"].level;
				var since = Game.Count;
				Game.Run("HeadUpDisplayController.ShowBuildingMenu main");
				Game.Run("BuildingMenu.OnUpgradeButtonClick");
				Assert.Contains("buildingUpgrade/_textLevel: Level " + level, Game.Screen());
				Game.Run("BuildingUpgradePage.SendMessage OnUpgradeButtonClick");
				Assert.Equal("main", Game.Sent("upgradeBuilding", since).Single().Fields["type"]);
				var next = Models.town.buildings["main"].GetNext();
				// Once started, the button offers to finish the next level for that entry's coin
				// price.
				Assert.Contains("_btnUpgrade/label: Complete for " + next.GetCompletionCoins(), Game.Screen());
				App.serverTimeDelta += TimeSpan.FromSeconds(2);
				// Two seconds later, after two frames, the building's info text shows a progress
				// percentage.
				Commands.RunFrames(null, 2);
				Assert.Matches("town/main/infoText: \\d+ ?%", Game.Screen());
				Game.Run("BuildingUpgradePage.SendMessage OnUpgradeButtonClick");
				// Finishing sends the job's nextID and raises the shown level by one.
				Assert.Equal(next.nextID.ToString(), Game.Sent("finishNext", since).Single().Fields["nextID"]);
				Assert.Contains("_textLevel: Level " + (level + 1), Game.Screen());
			});
		}

		[Fact]
		public void ShortWaresAreBoughtWithCoinsAndShortCoinsOpenTheShop() {
			Restoring(() => {
				// With building material cut to 400 the upgrade lacks wares, and the button offers
				// to buy them and start for 8 coins.
				SetServer("town", "wares.buildingMat", 400);
				var coin = Models.user.coin;
				var since = Game.Count;
				Game.Run("HeadUpDisplayController.ShowBuildingMenu main");
				Game.Run("BuildingMenu.OnUpgradeButtonClick");
				Assert.Contains("_btnUpgrade/label: Start for 8", Game.Screen());
				Game.Run("BuildingUpgradePage.SendMessage OnUpgradeButtonClick");
				Assert.Single(Game.Sent("buyAndStartBuilding", since));
				// The coins drop by exactly the 8 shown on the button.
				Assert.Equal(coin - 8, Models.user.coin);

				Game.Run("Window.Show barracks");
				Game.Run("RecruitUnitsPage._inputNum = 1");
				Assert.Contains("barracks/_btnRecruit/label: Start for 1", Game.Screen());
				Game.Run("RecruitUnitsPage.OnRecruitButtonClick");
				Assert.Equal("1", Game.Sent("buyAndStartUnits", since).Single().Fields["num"]);

				// With zero coins the shortfall opens the shop instead, so the count of
				// buyAndStartBuilding stays one.
				SetServer("user", "coin", 0);
				Game.Run("HeadUpDisplayController.ShowBuildingMenu lab");
				Game.Run("BuildingMenu.OnUpgradeButtonClick");
				Game.Run("BuildingUpgradePage.SendMessage OnUpgradeButtonClick");
				Assert.True(Scenes.overlay.shop.gameObject.activeSelf);
				Assert.Single(Game.Sent("buyAndStartBuilding", since));
			});
		}

		[Fact]
		public void CollectingWaresTransfersThemUnlessTheStorageIsFull() {
			Restoring(() => {
				var fuel = Models.town.wares.fuel;
				// The expected gain comes from the fuel building's wares in the wares model.
				var gain = Models.wares.buildings["fuel"].wares;
				var since = Game.Count;
				Game.Run("tap fuel/icon");
				Assert.Equal("fuel", Game.Sent("transferWares", since).Single().Fields["type"]);
				Assert.Equal(fuel + gain, Models.town.wares.fuel);
				Assert.Contains("transferWares/amount: +" + gain, Game.Screen());

				// Filling food to its maximum makes collection show Storage full and send nothing.
				SetServer("town", "wares.food", Models.town.maxWares.food);
				Game.Run("tap food/icon");
				Assert.Contains("dialog/txtTitle: Storage full", Game.Screen());
				Assert.Single(Game.Sent("transferWares", since));
			});
		}

		[Fact]
		public void TheResearchPageStartsAndFinishesResearch() {
			Restoring(() => {
				var level = Models.town.research["trooper"];
				var since = Game.Count;
				Game.Run("Window.Show research");
				Assert.Contains("research/title: Trooper training", Game.Screen());
				Game.Run("ResearchPage.onSubmit");
				Assert.Equal("trooper", Game.Sent("startResearch", since).Single().Fields["type"]);
				Assert.Contains("research/button/label: Complete for", Game.Screen());
				// The same submit finishes the running research, raising trooper by one.
				Game.Run("ResearchPage.onSubmit");
				Assert.Single(Game.Sent("finishNext", since));
				Assert.Equal(level + 1, Models.town.research["trooper"]);
			});
		}

		[Fact]
		public void LockedResearchShowsWhatIsMissingAndARunningOneNoOtherCosts() {
			Restoring(() => {
				Game.Run("Window.Show research");
				var page = Scenes.window.GetComponentInChildren<ResearchPage>();
				// Trooper research is set to 0 on the client model only, so icon 3's requirements
				// are missing.
				Models.town.research["trooper"] = 0;
				Game.Run("researchIcon(Clone)#3/ResearchIcon.OnClick");
				var screen = Game.Screen();
				Assert.Contains("buildingRequirement(Clone)/text: Laboratory Level 2", screen);
				Assert.Contains("researchRequirement(Clone)/text: Trooper training Level 1", screen);
				// A locked research lists both missing requirements and disables its button.
				Assert.False(page.button.interactable);

				Models.town.research["trooper"] = 1;
				Game.Answer(new StartResearch("trooper"));
				Game.Run("researchIcon(Clone)#2/ResearchIcon.OnClick");
				// While trooper research runs, icon 2 still shows a food cost of 200, and icon 1
				// shows none and a thumbnail sprite named 0.
				Assert.Contains("research/food/value: 200", Game.Screen());
				Game.Run("researchIcon(Clone)#1/ResearchIcon.OnClick");
				Assert.Equal("0", page.thumbnail.sprite.name);
				Assert.DoesNotContain("research/food/value", Game.Screen());
			});
		}

		[Fact]
		public void TheRecruitPageClampsTheAmountAndRecruitsUnitsThatArriveOneByOne() {
			Restoring(() => {
				var units = Models.town.units["trooper"];
				var since = Game.Count;
				Game.Run("Window.Show barracks");
				Game.Run("RecruitUnitsPage._inputNum = 500");
				// An amount of 500 is clamped to the number of recruitable battle units.
				Assert.Contains("barracks/inputNum: " + Models.town.recruitableUnits["battle"], Game.Screen());
				Game.Run("RecruitUnitsPage._inputNum = 2");
				// Two units cost 40 food and one minute, so 31 seconds after the start one of them
				// has arrived.
				Assert.Contains("barracks/_food/value: 40", Game.Screen());
				Assert.Contains("barracks/_time/value: 01m 00s", Game.Screen());
				Game.Run("RecruitUnitsPage.OnRecruitButtonClick");
				var q = Game.Sent("recruitUnits", since).Single();
				Assert.Equal(new[] { "battle", "2" }, new[] { q.Fields["class"], q.Fields["num"] });
				App.serverTimeDelta += TimeSpan.FromSeconds(31);
				Commands.RunFrames(null, 2);
				Assert.Equal(units + 1, Models.town.units["trooper"]);
				// Two more of the type move the job's end 60 seconds later: the units go on arriving after the old end.
				Game.Run("RecruitUnitsPage.OnRecruitButtonClick");
				// The count is read again after the second click.
				units = Models.town.units["trooper"];
				// The first job of two would end at 60 s; two more units move the end to 120 s. At
				// 31 + 91 = 122 s, the remaining first unit and both new units have arrived, three
				// in all.
				App.serverTimeDelta += TimeSpan.FromSeconds(91);
				Commands.RunFrames(null, 2);
				Assert.Equal(units + 3, Models.town.units["trooper"]);
			});
		}

		[Fact]
		public void TheJobListCountsDownAndCompletesAJob() {
			Restoring(() => {
				var since = Game.Count;
				// An upgrade and a research are put on the job list by answering their actions.
				Game.Answer(new UpgradeBuilding("lab"));
				Game.Answer(new StartResearch("trooper"));
				Game.Run("Window.Show nextList");
				var screen = Game.Screen();
				Assert.Contains("nextListItem(Clone)/_textType: Laboratory", screen);
				// The countdown reads 01m or 02m plus two digits of seconds.
				Assert.Matches("nextListItem\\(Clone\\)/_textCountdown: 0[12]m \\d\\ds", screen);
				Game.Run("NextListItem.Complete");
				Assert.Single(Game.Sent("finishNext", since));
			});
		}

		[Fact]
		public void ShortNumbersKeepTheirSignAndFloorTheirMagnitude() {
			Game.Start();
			// The magnitude is floored: 15678 gives 15.6k, not 15.7k, and -1999 gives -1.99k. The
			// flag adds a plus sign to positive numbers.
			Assert.Equal("-15.6k", Utilities.ShortNum(-15678));
			Assert.Equal("+15.6k", Utilities.ShortNum(15678, true));
			Assert.Equal("-1.99k", Utilities.ShortNum(-1999, true));
		}

		// A building's Start keeps the percentage SetData showed; an upgrade finished early stops its ticks.
		[Fact]
		public void ABuildingShowsOnlyItsRunningUpgradesPercentage() {
			// The probe is a separate building tagged main, and job 98 marks its upgrade so
			// finally can remove it.
			Restoring(() => {
				var b = Scenes.Add<BuildingController>(Scenes.town.gameObject, "probe", "main");
				var now = App.ServerNow;
				Action<int> upgrade = s => {
					Models.town.next[98] = new Town.NextEntry { nextID = 98, clazz = "building", type = "main", dtStart = now, dtEnd = now.AddSeconds(s) };
					b.SetData(Models.town.buildings["main"]);
				};
				try {
					// A 100-second upgrade keeps the info text visible after Start runs.
					upgrade(100);
					Commands.RunFrames(null, 2);
					Assert.True(b.infoText.gameObject.activeSelf);
					Models.town.next.Remove(98);
					b.SetData(Models.town.buildings["main"]);
					// A 10-second upgrade is then overrun: after 12 and then 13 seconds the text
					// must still read 100 %, so ticking stopped at the end.
					upgrade(10);
					App.serverTimeDelta += TimeSpan.FromSeconds(12);
					Commands.RunFrames(null, 2);
					App.serverTimeDelta += TimeSpan.FromSeconds(1);
					Commands.RunFrames(null, 2);
					Assert.Equal(string.Format("{0:P0}", 1.0), b.infoText.text);
				} finally {
					Models.town.next.Remove(98);
					// The probe is destroyed so it does not stay in the town scene.
					UnityEngine.Object.Destroy(b.gameObject);
				}
			});
		}

		// A destroyed building or video icon follows no later setting or user change.
		[Fact]
		public void DestroyedBuildingsAndVideoIconsFollowNoLaterChange() {
			Restoring(() => {
				var b = Scenes.Add<BuildingController>(Scenes.town.gameObject, "probe", "main");
				// The ad probe carries a VideoAdController on the icon's own object.
				var ad = Scenes.Add<VideoAdIcon>(Scenes.town.gameObject, "probeAd").gameObject.AddComponent<VideoAdController>();
				Commands.RunFrames(null, 2);
				var shown = b.infoText.gameObject.activeSelf;
				UnityEngine.Object.Destroy(b.gameObject);
				UnityEngine.Object.Destroy(ad.gameObject);
				// Destroy takes effect at the end of a frame, so frames run before the changes
				// below.
				Commands.RunFrames(null, 2);
				var level = mercApp.models.types.Settings.BUILDING_LEVEL;
				level.SetValue(!level.IsEnabled());
				// The destroyed building's info text keeps the state it had before the setting
				// changed.
				Assert.Equal(shown, b.infoText.gameObject.activeSelf);
				// The setting is toggled back for later tests.
				level.SetValue(!level.IsEnabled());
				lock (Game.server.State) Game.server.Change("user")["videoTokens"] = new Newtonsoft.Json.Linq.JArray();
				Game.Answer(new Refresh());
				// Empty tokens would hide a live video icon, but the destroyed one keeps its
				// state.
				Assert.True(ad.gameObject.activeSelf);
			});
		}
	}
}
