using UnityEngine;

//запросы к серверу игры
public static class ServerWWW {
	/// <summary>
	/// Tells the server that the items from the cloud were added, so it sends them only once.
	/// </summary>
	public static void ResetAddSkuItems() {
		if (!GameConfig.instance) return;
		WWW req = new WWW(CloudSave_Utils.GetUrlWithSecureProtocol(GameConfig.instance.serverUrl) + "/reset_add_sku_items");
		if (!string.IsNullOrEmpty(req.error)) Debug.Log("ResetAddSkuItems: the server did not answer");
	}
}
