//платформа и магазин сборки, задаются при сборке
public static class Platform {
	public static bool google;
	public static bool amazonUnderground;
	public static bool amazonAppstore;
	public static bool winPhone;
	public static bool winStore;
	public static bool winStandalone;
	public static bool linuxStandalone;
	public static bool macOsStandalone;
	public static bool iOS;
	public static bool steam;
	public static bool mobile;
	public static bool editor;
	public static bool paidGame;
	public static bool useIAP;

	static Platform() {
#if UNITY_ANDROID
		google = true;
		mobile = true;
#elif UNITY_IOS
		iOS = true;
		mobile = true;
#elif UNITY_WSA
		winStore = true;
#elif UNITY_STANDALONE_WIN
		winStandalone = true;
#elif UNITY_STANDALONE_OSX
		macOsStandalone = true;
#elif UNITY_STANDALONE_LINUX
		linuxStandalone = true;
#endif
#if UNITY_EDITOR
		editor = true;
#endif
#if STEAM
		steam = true;
#endif
#if PAID_GAME
		paidGame = true;
#endif
		// A paid build sells nothing inside the game.
		useIAP = !paidGame;
	}
}
