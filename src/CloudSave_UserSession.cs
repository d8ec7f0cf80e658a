//сессия облачного сохранения; add_sku_items приходит с сервера: "sku;(prize)sku;*"
public static class CloudSave_UserSession {
	public static string add_sku_items = string.Empty;
}
