using UnityEngine;

public static class OpenUrl {
	/// <summary>
	/// Opens the link, or without one the store page of the bundle.
	/// </summary>
	public static void Open(string link, string bundleID) {
		if (string.IsNullOrEmpty(link)) {
			if (string.IsNullOrEmpty(bundleID)) return;
			if (Platform.amazonAppstore || Platform.amazonUnderground) link = "amzn://apps/android?p=" + bundleID;
			else link = "market://details?id=" + bundleID;
		}
		Application.OpenURL(link);
	}
}
