// Stands in for the store's billing service that UnityPurchase asks: never ready, no price, every purchase answers unpaid.
using System;

public static class Billing {
	public static bool isReady;
	public static string price;
	// Only a test's own call sets it true.
	public static bool paid;

	public static void buy (string productId, Action<bool> onResult) {
		onResult (paid);
	}
}
