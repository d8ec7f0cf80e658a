//товар магазина: что он дает игроку
public class IAPSkuItem {
	public string sku;
	public bool consumable;
	/// <summary>
	/// Listed price, given to the store at initialization.
	/// </summary>
	public string price;
	/// <summary>
	/// Added to the player on purchase; 0 adds nothing.
	/// </summary>
	public int gold;
	public int fuel;

	public IAPSkuItem(string sku, bool consumable, string price, int gold, int fuel) {
		this.sku = sku;
		this.consumable = consumable;
		this.price = price;
		this.gold = gold;
		this.fuel = fuel;
	}
}
