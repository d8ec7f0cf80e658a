/*
 * Each method writes one Unity console line naming the rewarded-video event and the placement it
 * came from; nothing is sent anywhere else, so the five calls differ only in their wording.
 */
using UnityEngine;

// A plain stand-in for the analytics service: the events are only logged.
public static class GameAnalitycs {
	public static void OnDisplayedRewardedVideoButton(eRewardPlacement placement) {
		Debug.Log("Analytics: rewarded video button displayed, " + placement);
	}

	public static void OnClickedRewardedVideoButton(eRewardPlacement placement) {
		Debug.Log("Analytics: rewarded video button clicked, " + placement);
	}

	public static void OnStartedRewardedVideo(eRewardPlacement placement) {
		Debug.Log("Analytics: rewarded video started, " + placement);
	}

	public static void OnCompletedRewardedVideo(eRewardPlacement placement) {
		Debug.Log("Analytics: rewarded video completed, " + placement);
	}

	public static void OnSkippedRewardedVideo(eRewardPlacement placement) {
		Debug.Log("Analytics: rewarded video skipped, " + placement);
	}
}
