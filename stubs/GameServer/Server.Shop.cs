// Stands in for the game server's shop: coin items (premium, skin, booster), video coins, and payments that pay only with a receipt.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer {
	public partial class Server {
		partial void ShopHandlers() {
			Handlers["buyPremiumItem"] = (q, r) => {
				var item = ShopItem("premiumItems", q, r, 1);
				if (item != null) State["user"]["premiumItems"][(string)item["type"]] = DateTime.UtcNow.AddSeconds((int)item["duration"]).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
			};
			Handlers["buySkinItem"] = (q, r) => {
				var item = ShopItem("skinItems", q, r, 1);
				if (item != null) State["user"]["skinItems"][(string)item["type"]] = false;
			};
			Handlers["activateSkinItem"] = (q, r) => {
				var skins = (JObject)State["user"]["skinItems"];
				if (skins[q.Fields["type"]] == null) { ShopRefuse(r, "skin not bought"); return; }
				foreach (var p in skins.Properties()) p.Value = p.Name == q.Fields["type"];
				Change("user");
			};
			// buyBoosterItem: charges at the item's coin price each.
			Handlers["buyBoosterItem"] = (q, r) => {
				int n = int.Parse(q.Fields["charges"]);
				var item = ShopItem("boosterItems", q, r, n);
				if (item != null) State["user"]["boosterItems"][(string)item["type"]] = ((int?)State["user"]["boosterItems"][(string)item["type"]] ?? 0) + n;
			};
			Handlers["getVideoCoins"] = (q, r) => {
				var tokens = (JArray)State["user"]["videoTokens"];
				foreach (var t in tokens) if ((string)t == q.Fields["videoToken"]) {
					t.Remove();
					Change("user")["coin"] = (int)State["user"]["coin"] + (int)State["con"]["game"]["videoCoins"];
					return;
				}
				ShopRefuse(r, "unknown video token");
			};
			Handlers["payGooglePayment"] = (q, r) => ShopPay(string.IsNullOrEmpty(q.Fields.GetValueOrDefault("signature")) ? null : q.Fields.GetValueOrDefault("receiptJsonString"), r);
			Handlers["payApplePayment"] = (q, r) => ShopPay(q.Fields.GetValueOrDefault("receipt"), r);
		}

		static void ShopRefuse(JObject r, string msg) {
			r["error"] = true;
			r["msg"] = msg;
		}

		// The con item of the request's type, paid n times from the user's coins; null (refused) if unknown or short of coins.
		JObject ShopItem(string list, Request q, JObject r, int n) {
			var item = State["con"][list][q.Fields["type"]] as JObject;
			var user = State["user"];
			if (item == null || (int)user["coin"] < (int)item["coin"] * n) { ShopRefuse(r, item == null ? "unknown item" : "not enough coins"); return null; }
			Change("user")["coin"] = (int)user["coin"] - (int)item["coin"] * n;
			return item;
		}

		// Coins only for a store receipt naming its product ("coins_<n>"): no receipt, no coins.
		void ShopPay(string receipt, JObject r) {
			string product = null;
			try { product = (string)JObject.Parse(receipt ?? "")["productId"]; } catch (Exception) { }
			if (product == null || !product.StartsWith("coins_") || !int.TryParse(product.Substring(6), out int coins)) { ShopRefuse(r, "no valid receipt"); return; }
			Change("user")["coin"] = (int)State["user"]["coin"] + coins;
		}
	}
}
