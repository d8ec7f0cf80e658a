using System;

public static class CloudSave_Utils {
	public static string GetUrlWithSecureProtocol(string url) {
		if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)) return "https://" + url.Substring("http://".Length);
		return url;
	}

	/// <summary>
	/// A WebGL build may only read its own server, which fetches other urls for it.
	/// </summary>
	public static string GetWebGLUrlProxy(string url) {
#if UNITY_WEBGL
		if (GameConfig.instance && !url.StartsWith(GameConfig.instance.serverUrl)) {
			return GetUrlWithSecureProtocol(GameConfig.instance.serverUrl) + "/proxy?url=" + Uri.EscapeDataString(url);
		}
#endif
		return url;
	}
}
