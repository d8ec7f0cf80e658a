/*
 * Fills the name and price labels each time it is enabled. A click asks IAPManager to buy the sku,
 * and once the purchase succeeds MessageBox is told about it.
 */
using UnityEngine;

//кнопка покупки товара: имя, цена, покупка по клику
public class IAP_click_Purchase : MonoBehaviour {
	public string sku;
	public string nameTextFormat = "tIAPNameFormat";
	public TextMesh nameText;
	public TextMesh priceText;

	public void OnEnable() {
		UpdatePrice();
	}

	public void UpdatePrice() {
		IAPManager iap = IAPManager.Instance();
		if (nameText != null) {
			nameText.text = Trl.GetFormat(nameTextFormat, IAPSku.GetName(sku));
			// TextChanged lets a MUI_Text on the label re-wrap the new text.
			nameText.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
		}
		if (priceText != null) {
			// Without an IAPManager the price stays blank. When the next purchase is a free bonus
			// item, the free label replaces the price.
			if (iap == null) priceText.text = string.Empty;
			else if (iap.IsNextPurchaseFreeBonusItem()) priceText.text = Trl.Get("tIAPFreeBonusPrice");
			else priceText.text = iap.GetRealPriceInfo(sku);
		}
	}

	/// <summary>
	/// Reached only by name through SendMessage("Click"), for example from MUI_backButton.
	/// </summary>
	void Click() {
		IAPManager iap = IAPManager.Instance();
		if (iap != null) iap.BuySku(sku, OnPurchased);
	}

	void OnPurchased(string purchasedSku) {
		if (MessageBox.instance != null) MessageBox.instance.SendMessage("OnPurchasedIAP", this, SendMessageOptions.DontRequireReceiver);
	}
}
