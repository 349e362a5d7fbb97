/*
 * Tests the coin shop, store purchase events, and rewarded and interstitial ads against the shared
 * game. Purchases are injected with Unibiller.RaisePurchaseCompleteForTest, and
 * Host.Commands.RunFrames runs before the sent log is read after a Game.Count mark. WithUser here
 * applies a change to the server's user, answers a refresh so the client sees it, runs the test
 * and restores the user; it closes nothing, so tests that open windows hide them themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using mercApp.core.actions;
using mercApp.models;
using Newtonsoft.Json.Linq;
using prefabs;
using Unibill.Impl;
using UnityEngine.Advertisements;
using Xunit;

namespace mercApp.Tests {
	public class ShopTests {
		// Runs the test with the server's user changed, then hands the client the user as it was.
		static void WithUser(Action<JObject> change, Action test) {
			var restore = Game.Keep("user");
			// The server state is locked while the change is applied; a null change skips this
			// step and only the refresh and restore happen.
			lock (Game.server.State) change?.Invoke(Game.server.Change("user"));
			// The refresh is answered before the test, so the client's user model already matches
			// the changed server.
			Game.Answer(new Refresh());
			try {
				test();
			} finally {
				restore();
			}
		}

		[Fact]
		public void TheCoinShopListsTheStoresProductsAndAPurchaseStaysUnpaid() {
			Game.Run("OverlayController.ShowShop shop_coins");
			try {
				Assert.Contains("shop/shop_coins/shopCoinsItem(Clone)/txtProduct: 550 Coins  $4.99", Game.Screen());
				int coin = Models.user.coin, since = Game.Count;
				// Pressing the second item only starts a store purchase: nothing is sent and the
				// coins stay the same until the store reports completion.
				Assert.Contains("purchase of coins_550 started", Game.Log(() => Game.Run("press shopCoinsItem(Clone)#2")));
				Assert.Equal(since, Game.Count);
				Assert.Equal(coin, Models.user.coin);
			} finally {
				Game.Run("Shop.Hide");
			}
		}

		[Fact]
		public void ACompletedGooglePlayPurchaseSendsItsReceiptAndSignature() {
			WithUser(null, () => {
				int coin = Models.user.coin, since = Game.Count;
				// A Google Play receipt is a JSON object holding the purchase data as a string
				// under json and its signature; the client sends the two separately.
				var receipt = new JObject { ["json"] = "{\"productId\":\"coins_100\"}", ["signature"] = "sig" };
				Unibiller.RaisePurchaseCompleteForTest(new PurchaseEvent(receipt.ToString()));
				// Frames are run so the client handles the purchase event before the log is read.
				Host.Commands.RunFrames();
				var pay = Game.Sent("payGooglePayment", since).Single();
				Assert.Equal("{\"productId\":\"coins_100\"}", pay.Fields["receiptJsonString"]);
				Assert.Equal("sig", pay.Fields["signature"]);
				// coins_100 adds exactly 100 coins to the user.
				Assert.Equal(coin + 100, Models.user.coin);
			});
		}

		[Fact]
		public void TheAppStoreSendsItsReceiptAsItIsAndOtherStoresAreRefused() {
			WithUser(null, () => {
				var since = Game.Count;
				try {
					// The platform is changed only inside this try; finally puts back GooglePlay,
					// which the other purchase test expects.
					Unibiller.BillingPlatform = BillingPlatform.AppleAppStore;
					// On the App Store the receipt text is sent unchanged, as the single receipt
					// field.
					Unibiller.RaisePurchaseCompleteForTest(new PurchaseEvent("{\"productId\":\"coins_550\"}"));
					Host.Commands.RunFrames();
					Assert.Equal("{\"productId\":\"coins_550\"}", Game.Sent("payApplePayment", since).Single().Fields["receipt"]);
					Unibiller.BillingPlatform = BillingPlatform.WindowsPhone8;
					Assert.Throws<ArgumentException>(() => Unibiller.RaisePurchaseCompleteForTest(new PurchaseEvent("{}")));
					Host.Commands.RunFrames();
					// An unsupported platform throws from the raise call; since + 1 proves that
					// only the Apple request went out.
					Assert.Equal(since + 1, Game.Count);
				} finally {
					Unibiller.BillingPlatform = BillingPlatform.GooglePlay;
				}
			});
		}

		[Fact]
		public void TheVideoIconOpensTheRewardedAdsAndAFinishedAdSendsItsToken() {
			WithUser(u => u["videoTokens"] = new JArray("video-7", "video-8"), () => {
				int coin = Models.user.coin, since = Game.Count;
				Game.Run("VideoAdIcon.OnClick");
				try {
					// Two tokens show as 2 videos left; after one finished ad the first token is
					// spent and the text drops to 1.
					Assert.Contains("rewardedAds/_txtInfo: 2 videos left today.", Game.Screen());
					Game.Run("RewardedAdsPage.ShowAd");
					Assert.Equal("video-7", Game.Sent("getVideoCoins", since).Single().Fields["videoToken"]);
					// The reward is the configured videoCoins, not a fixed amount.
					Assert.Equal(coin + Models.con.game.videoCoins, Models.user.coin);
					Assert.Contains("rewardedAds/_txtInfo: 1 videos left today.", Game.Screen());
				} finally {
					Window.Hide(false);
				}
			});
		}

		[Fact]
		public void SlotsFollowTheTokensAndASkippedAdOrNoTokenShowsADialog() {
			Game.Start();
			// Both lookups include inactive objects, so the icon and page can be checked while
			// hidden.
			var icon = Scenes.town.GetComponentInChildren<mercApp.town.VideoAdIcon>(true).gameObject;
			var page = Scenes.window.content.GetComponentInChildren<RewardedAdsPage>(true);
			var since = Game.Count;
			Game.Run("VideoAdIcon.OnClick");
			try {
				WithUser(u => u["videoTokens"] = new JArray("video-9"), () => {
					// One token enables only the first of the three ad buttons.
					Assert.Equal(new[] { true, false, false }, page._content.GetComponentsInChildren<AdButton>().Select(b => b.interactable));
					// Forcing a skipped result makes ShowAd show a dialog instead of sending the
					// token.
					Advertisement.rewardedResult = ShowResult.Skipped;
					Game.Run("RewardedAdsPage.ShowAd");
					Assert.Contains("dialog/txtText: The video was skipped.", Game.Screen());
					Game.Run("Dialog.OnButton1Clicked");
				});
				WithUser(u => u["videoTokens"] = new JArray(), () => {
					// With no tokens left the video icon hides.
					Assert.False(icon.activeSelf);
					Game.Run("RewardedAdsPage.ShowAd");
					Assert.Contains("dialog/txtText: No more videos today.", Game.Screen());
				});
				// Once WithUser restores the user the icon shows again, and neither the skipped
				// nor the empty case sent getVideoCoins.
				Assert.True(icon.activeSelf);
				Assert.Empty(Game.Sent("getVideoCoins", since));
			} finally {
				// The ad result goes back to Finished so later ads complete.
				Advertisement.rewardedResult = ShowResult.Finished;
				Game.CloseDialogs();
				Window.Hide(false);
			}
		}

		[Fact]
		public void TogglingTheMapShowsAnInterstitialEveryEightToFourteenTimesWhileAdsAreOn() {
			Game.Start();
			var shown = Toggles(30);
			Assert.True(shown.Count >= 2);
			// At least two interstitials must appear in 30 toggles, and each gap between
			// consecutive shown indices lies from 8 to 14; for example, ads after toggles 9 and 20
			// give a gap of 11.
			Assert.All(shown.Zip(shown.Skip(1), (a, b) => b - a), gap => Assert.InRange(gap, 8, 14));
			// Sixteen toggles exceed the largest allowed gap of 14, so with showAds false any
			// interstitial would fail the check.
			WithUser(u => u["showAds"] = false, () => Assert.Empty(Toggles(16)));
		}

		// Toggles the map that many times; returns the toggles after which an interstitial was shown.
		static List<int> Toggles(int times) {
			var shown = new List<int>();
			for (var i = 0; i < times; i++)
				if (Game.Log(() => Game.Run("GameController.ToggleMap")).Contains("Advertisement: interstitial shown")) shown.Add(i);
			return shown;
		}
	}
}
