// Stand-in for the store's billing (IAB_Manager): it always answers unpaid, as nothing outside the tests adds a receipt.
using System.Collections.Generic;
using UnityEngine;

public class IAB_Manager {
	// The store's receipts: nothing in the game or the stand-ins adds to it.
	private static List<string> purchases = new List<string>();

	public static bool CheckPurchase (string key) {
		return purchases.Contains(key);
	}

	public static bool boughtOneThing () {
		return purchases.Count > 0;
	}
}
