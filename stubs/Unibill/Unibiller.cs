// Stands in for the Unibill billing library: it initialises and offers three coin products, and never
// completes a purchase by itself (a started purchase stays unpaid).
// Only a test's own call (RaisePurchaseCompleteForTest) raises onPurchaseCompleteEvent.
using System;
using Unibill.Impl;
using UnityEngine;

public class PurchaseEvent {
	public string Receipt { get; private set; }

	public PurchaseEvent(string receipt) {
		Receipt = receipt;
	}
}

public class PurchasableItem {
	public string Id { get; private set; }
	public string name { get; private set; }
	public string localizedPriceString { get; private set; }

	public PurchasableItem(string id, string name, string localizedPriceString) {
		Id = id;
		this.name = name;
		this.localizedPriceString = localizedPriceString;
	}
}

public static class Unibiller {
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static BillingPlatform BillingPlatform { get; set; } = BillingPlatform.GooglePlay;   // a test may set another store
	public static PurchasableItem[] AllPurchasableItems { get; } = {
		new PurchasableItem("coins_100", "100 Coins", "$0.99"),
		new PurchasableItem("coins_550", "550 Coins", "$4.99"),
		new PurchasableItem("coins_1200", "1200 Coins", "$9.99")
	};

	public static void Initialise() {
		Debug.Log("Unibiller initialised on " + BillingPlatform);
	}

	public static void initiatePurchase(PurchasableItem purchasable) {
		Debug.Log("purchase of " + purchasable.Id + " started; it stays unpaid");
	}

	// For tests only: stands for the store confirming a purchase.
	public static void RaisePurchaseCompleteForTest(PurchaseEvent e) {
		if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(e);
	}
}

namespace Unibill.Impl {
	public enum BillingPlatform {
		GooglePlay,
		AmazonAppstore,
		AppleAppStore,
		MacAppStore,
		WindowsPhone8
	}
}
