/*
 * The items table lists each product and what it grants. Purchased non-consumables are remembered
 * in ObscuredPrefs, so granting them again does nothing. For example, starter_pack gives 300 gold
 * and 3000 fuel only once, while gold_100 adds 100 gold every time.
 */
using CodeStage.AntiCheat.ObscuredTypes;

//список товаров магазина
public static class IAPSku {
	public static IAPSkuItem[] items = {
		new IAPSkuItem("gold_100", true, "0.99", 100, 0),
		new IAPSkuItem("gold_550", true, "4.99", 550, 0),
		new IAPSkuItem("fuel_5000", true, "0.99", 0, 5000),
		new IAPSkuItem("starter_pack", false, "2.99", 300, 3000)
	};

	public static IAPSkuItem FindItem(string sku) {
		foreach (IAPSkuItem item in items) {
			if (item.sku == sku) return item;
		}
		return null;
	}

	public static string GetName(string sku) {
		// An unknown sku is shown as the sku text itself.
		if (FindItem(sku) == null) return sku;
		return Trl.Get("tIAP_" + sku);
	}

	public static bool IsNonConsumablePurchased(string sku) {
		return ObscuredPrefs.GetInt("IAPPurchased_" + sku, 0) != 0;
	}

	/// <summary>
	/// Gives the player what the item holds; a non-consumable only once.
	/// </summary>
	public static void OnPurchasedItem(IAPSkuItem item) {
		if (!item.consumable) {
			if (IsNonConsumablePurchased(item.sku)) return;
			// The flag is saved before the rewards are added, so a repeated call, such as one
			// after a restore, returns at the check above.
			ObscuredPrefs.SetInt("IAPPurchased_" + item.sku, 1);
			ObscuredPrefs.Save();
		}
		Player.AddGold(item.gold);
		Player.AddFuel(item.fuel);
	}
}
