// Stands in for the Unibill billing library: it initialises, and never completes a purchase by itself.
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

public static class Unibiller {
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static BillingPlatform BillingPlatform { get { return BillingPlatform.GooglePlay; } }

	public static void Initialise() {
		Debug.Log("Unibiller initialised on " + BillingPlatform);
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
