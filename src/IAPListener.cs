/*
 * Init hands the store every sku with its listed price. The store's callback records whether setup
 * finished and whether it worked. Purchase and restore results are passed on to IAPManager, and
 * only known non-consumables count as owned or restored.
 */
using System.Collections.Generic;
using Billing;

//связь с магазином приложений; ответы идут в IAPManager
public class IAPListener {
	bool initialized = false;
	bool initializedSuccess = false;

	public void Init() {
		Dictionary<string, string> products = new Dictionary<string, string>();
		// If an sku repeats, the later price replaces the earlier one.
		foreach (IAPSkuItem item in IAPSku.items) products[item.sku] = item.price;
		AppStore.Initialize(products, success => {
			initialized = true;
			initializedSuccess = success;
		});
	}

	public bool IsInitialized() {
		return initialized;
	}

	public bool IsInitializedSuccess() {
		return initializedSuccess;
	}

	public string[] GetOwnedNonConsumables() {
		return NonConsumables(AppStore.GetOwnedProducts());
	}

	public void PurchaseSku(string sku) {
		AppStore.Purchase(sku, (purchased, success) => IAPManager.Instance().OnIAPPurchaseResult(purchased, success));
	}

	public string GetRealPrice(string sku) {
		// Until initialization has succeeded, no store price is given.
		return initializedSuccess ? AppStore.GetLocalizedPrice(sku) : string.Empty;
	}

	public void RestorePurchases() {
		AppStore.Restore(owned => {
			// Each restored non-consumable is reported first, and the finished call comes only
			// after all of them.
			foreach (string sku in NonConsumables(owned)) IAPManager.Instance().OnIAPRestored(sku, false);
			IAPManager.Instance().OnIAPRestoreFinished();
		});
	}

	static string[] NonConsumables(string[] skus) {
		List<string> result = new List<string>();
		foreach (string sku in skus) {
			IAPSkuItem item = IAPSku.FindItem(sku);
			// Skus that aren't in IAPSku.items are dropped, as are consumable ones.
			if (item != null && !item.consumable) result.Add(sku);
		}
		return result.ToArray();
	}
}
