/*
 * Gates and plays Unity Ads rewarded videos, falling back to the interstitial placement when the
 * requested placement is not ready, and drives a small confirm or message window. Static entry
 * points store the request on the single instance set in Awake, then either show the video
 * directly or open the confirm window, whose Yes handler shows it. The ad result handler only sets
 * flags; a later Update reads them, records the completion time per delay type and in
 * ObscuredPrefs, and fires the stored callback once. Cooldowns come from GameConfig, are reloaded
 * when config downloads, and are waived after FinishedMission until the next completed video.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;

internal class AdsManager : MonoBehaviour
{
	/// <summary>
	/// Every eRewardPlacement given to PlacementFromId needs an entry here, or the lookup throws
	/// KeyNotFoundException; the debug loop in Update looks up every value of the enum.
	/// </summary>
	protected static Dictionary<eRewardPlacement, string> placementIds = new Dictionary<eRewardPlacement, string> {
		{ eRewardPlacement.selectDefault, "rewardedVideo" },
		{ eRewardPlacement.randomBooster, "randomBooster" },
		{ eRewardPlacement.randomToken, "randomToken" },
		{ eRewardPlacement.randomGold, "randomGold" }
	};
	/// <summary>
	/// Fallback placement; every use checks Length &gt; 0 first, so an empty value turns the
	/// fallback off.
	/// </summary>
	protected static string interstitialPlacement = "interstitial";
	protected static bool testMode = false;
	protected static bool debugMode = false;
	/// <summary>
	/// Defaults used when GameConfig has no value: 1200 seconds between videos of one delay type,
	/// and 300 seconds between any two videos.
	/// </summary>
	protected static int defRewardDelaySec = 20 * 60;
	protected static int defRewardDelayCommonSec = 5 * 60;
	public GameObject rewardWindow;
	public TextMesh rewardWindowText;
	public GameObject rewardWindowButtonYes;
	public GameObject rewardWindowButtonNo;
	public GameObject rewardWindowButtonClose;

	/// <summary>
	/// Callback type: completed flag, then the placement, delay type and both params from the Show
	/// call, passed back unchanged.
	/// </summary>
	public delegate void Action<T1, T2, T3, T4, T5>(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5);

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; while null, the static entry points log and do
	/// nothing, and CanShowRewardedVideo returns false.
	/// </summary>
	protected static AdsManager instance = null;
	/// <summary>
	/// MinValue means no completed video yet this run, which skips the common cooldown; this value
	/// is not restored from prefs.
	/// </summary>
	protected DateTime lastShowRewardTime = DateTime.MinValue;
	protected bool isSupported = false;
	protected bool initialized = false;
	/// <summary>
	/// The pending request; each Show call overwrites it, so only the latest callback is kept.
	/// </summary>
	protected eRewardPlacement showPlacement;
	protected eRewardShowDelayType showDelayType;
	protected int showParam1;
	protected int showParam2;
	protected Action<bool, eRewardPlacement, eRewardShowDelayType, int, int> finishedRewardCallback;
	protected Dictionary<eRewardShowDelayType, int> showRewardDelaysSec;
	protected int showRewardDelayCommonSec;
	protected Dictionary<eRewardShowDelayType, DateTime> lastShowRewardTimes;
	/// <summary>
	/// Written by HandleShowResult and consumed by Update.
	/// </summary>
	protected bool rewardedVideoClosed = false;
	protected bool rewardedVideoCompleted = false;
	protected bool rewardedVideoMissionFinished = false;
	/// <summary>
	/// Debug-only polling state; key -1 holds the interstitial placement.
	/// </summary>
	protected float lastCheckPlacementStateTime = 0;
	protected Dictionary<int, UnityEngine.Advertisements.PlacementState> lastCheckPlacementStates = new Dictionary<int, UnityEngine.Advertisements.PlacementState>();

	public static string PlacementFromId(eRewardPlacement id) { return placementIds[id]; }

	/// <summary>
	/// If CanShowRewarded declines, nothing plays and the callback is not called.
	/// </summary>
	public static void ShowRewardedVideo(eRewardPlacement id, eRewardShowDelayType delayType, int param1, int param2, Action<bool, eRewardPlacement, eRewardShowDelayType, int, int> finishedCallback)
	{
		AdsManager.Log("Ads: ShowRewardedVideo " + id + " " + param1 + " " + param2);
		if (!instance) { AdsManager.Log("Ads: ShowRewardedVideo -> !instance"); return; }
		instance.showPlacement = id;
		instance.showDelayType = delayType;
		instance.showParam1 = param1;
		instance.showParam2 = param2;
		instance.finishedRewardCallback = finishedCallback;
		instance.ShowRewardedVideo();
	}

	/// <summary>
	/// Asks first; the video plays only from OnRewardWindowYes, with this request still pending.
	/// </summary>
	public static void ShowRewardedVideoWithConfirmMessage(string msg, eRewardPlacement id, eRewardShowDelayType delayType, int param1, int param2, Action<bool, eRewardPlacement, eRewardShowDelayType, int, int> finishedCallback)
	{
		AdsManager.Log("Ads: ShowRewardedVideoWithConfirmMessage " + id + " " + param1 + " " + param2);
		if (!instance) { AdsManager.Log("Ads: ShowRewardedVideoWithConfirmMessage -> !instance"); return; }
		instance.showPlacement = id;
		instance.showDelayType = delayType;
		instance.showParam1 = param1;
		instance.showParam2 = param2;
		instance.finishedRewardCallback = finishedCallback;
		instance.ShowRewardWindow(msg, true);
	}

	/// <summary>
	/// Shows only the Close button and leaves the pending request untouched.
	/// </summary>
	public static void ShowVideoRewardedMessage(string msg)
	{
		AdsManager.Log("Ads: ShowVideoRewardedMessage");
		if (!instance) { AdsManager.Log("Ads: ShowVideoRewardedMessage -> !instance"); return; }
		instance.ShowRewardWindow(msg, false);
	}

	public static bool CanShowRewardedVideo(eRewardPlacement id, eRewardShowDelayType delayType)
	{
		if (!instance) return false;
		return instance.CanShowRewarded(id, delayType);
	}

	/// <summary>
	/// Sets the waiver that lets CanShowRewarded skip both cooldowns.
	/// </summary>
	public static void FinishedMission()
	{
		if (!instance) return;
		instance.OnFinishedMission();
	}
	
	void Awake()
	{
		// The object survives scene loads; a later Awake replaces the static instance.
		DontDestroyOnLoad(gameObject);
		instance = this;
	}
	
	// Use this for initialization
	void Start()
	{
		// Initialize runs before the config callback is registered, so the delays exist even if
		// config never downloads.
		Initialize();
		GameConfig.RegisterConfigValuesDownloadedCallback(OnGameConfigUpdated);
	}

    void OnDestroy()
    {
		instance = null;
        GameConfig.UnregisterConfigValuesDownloadedCallback(OnGameConfigUpdated);
    }

    // Update is called once per frame
    void Update()
	{
		// Results are handled here, not in HandleShowResult, which only raises flags.
		if (rewardedVideoClosed)
		{
			rewardedVideoClosed = false;
			if (rewardedVideoCompleted)
			{
				// Only a finished video starts cooldowns. The time is stored in sortable "s"
				// format, which InitFromConfig parses back. Example with defaults: after
				// completing at time T, this delay type is blocked until T+1200s and every type
				// until T+300s.
				lastShowRewardTime = DateTime.Now;
				if (lastShowRewardTimes.ContainsKey(showDelayType)) { lastShowRewardTimes[showDelayType] = lastShowRewardTime; }
				else { lastShowRewardTimes.Add(showDelayType, lastShowRewardTime); }
				string key = "RewardedVideo_" + showDelayType.ToString();
				ObscuredPrefs.SetString(key, lastShowRewardTime.ToString("s"));
				ObscuredPrefs.Save();
				rewardedVideoMissionFinished = false;
			}
			// Called for skipped or failed videos too, with false; cleared so a later close cannot
			// call it again.
			if (finishedRewardCallback != null)
			{
				AdsManager.Log("Ads: Update -> rewardedVideoClosed, completed=" + rewardedVideoCompleted + " -> callback");
				finishedRewardCallback(rewardedVideoCompleted, showPlacement, showDelayType, showParam1, showParam2);
				finishedRewardCallback = null;
			}
			rewardedVideoCompleted = false;
		}
		// Logs placement state changes at most once per second of unscaled time.
		if (isSupported && debugMode && Time.unscaledTime - lastCheckPlacementStateTime > 1)
		{
			lastCheckPlacementStateTime = Time.unscaledTime;
			foreach (eRewardPlacement id in System.Enum.GetValues(typeof(eRewardPlacement)))
			{
				PlacementState state = Advertisement.GetPlacementState(AdsManager.PlacementFromId(id));
				if (!lastCheckPlacementStates.ContainsKey((int)id) || state != lastCheckPlacementStates[(int)id])
				{
					if (!lastCheckPlacementStates.ContainsKey((int)id)) { lastCheckPlacementStates.Add((int)id, state); }
					else { lastCheckPlacementStates[(int)id] = state; }
					AdsManager.Log("Ads: Update -> Changed placement state " + id + "=" + state);
				}
			}
			if (interstitialPlacement.Length > 0)
			{
				PlacementState state = Advertisement.GetPlacementState(interstitialPlacement);
				int id = -1;
				if (!lastCheckPlacementStates.ContainsKey(id) || state != lastCheckPlacementStates[id])
				{
					if (!lastCheckPlacementStates.ContainsKey(id)) { lastCheckPlacementStates.Add(id, state); }
					else { lastCheckPlacementStates[id] = state; }
					AdsManager.Log("Ads: Update -> Changed placement state " + id + "=" + state);
				}
			}
		}
	}

	/// <summary>
	/// Moves both the common time and the last requested delay type's time back one day, past the
	/// default cooldowns, and saves it; other delay types keep their cooldowns.
	/// </summary>
	public static void DevTestResetVideoRewardTimer()
	{
		if (!instance) return;
		instance.lastShowRewardTime = DateTime.Now.AddDays(-1);
		if (instance.lastShowRewardTimes.ContainsKey(instance.showDelayType)) { instance.lastShowRewardTimes[instance.showDelayType] = instance.lastShowRewardTime; }
		else { instance.lastShowRewardTimes.Add(instance.showDelayType, instance.lastShowRewardTime); }
		string key = "RewardedVideo_" + instance.showDelayType.ToString();
		ObscuredPrefs.SetString(key, instance.lastShowRewardTime.ToString("s"));
		ObscuredPrefs.Save();
	}

	public static void Log(string msg)
	{
		if (debugMode) Debug.Log(msg);
	}

	void Initialize()
	{
		initialized = true;
		isSupported = Advertisement.isSupported;
		if (debugMode)
		{
			Advertisement.debugMode = debugMode;
		}
		Log("Ads: Initialize, isSupported=" + isSupported + " Advertisement.testMode=" + Advertisement.testMode +
			" Advertisement.debugMode=" + Advertisement.debugMode + " testMode=" + testMode + " debugMode=" + debugMode);
		InitFromConfig();
	}

	/// <summary>
	/// Rebuilds both dictionaries from scratch, so a config update also rereads stored times from
	/// prefs. The config name doubles as the prefs key. In test mode delays are 60s per type and
	/// 30s common, and stored times are ignored. DateTime.Parse throws FormatException on a stored
	/// value it cannot read.
	/// </summary>
	void InitFromConfig()
	{
		showRewardDelaysSec = new Dictionary<eRewardShowDelayType, int>();
		lastShowRewardTimes = new Dictionary<eRewardShowDelayType, DateTime>();
		foreach (eRewardShowDelayType key in System.Enum.GetValues(typeof(eRewardShowDelayType)))
		{
			string configValueName = "RewardedVideo_" + key.ToString();
			if (testMode)
				showRewardDelaysSec.Add(key, 60);
			else if (GameConfig.HaveConfigValue(configValueName))
				showRewardDelaysSec.Add(key, GameConfig.GetConfigValueAsInt(configValueName));
			else
				showRewardDelaysSec.Add(key, defRewardDelaySec);
			if (!testMode && ObscuredPrefs.HasKey(configValueName))
			{
				lastShowRewardTimes.Add(key, DateTime.Parse(ObscuredPrefs.GetString(configValueName)));
			}
		}
		if (testMode)
			showRewardDelayCommonSec = 30;
		else if (GameConfig.HaveConfigValue("RewardedVideoCommon"))
			showRewardDelayCommonSec = GameConfig.GetConfigValueAsInt("RewardedVideoCommon");
		else
			showRewardDelayCommonSec = defRewardDelayCommonSec;
	}

	void OnGameConfigUpdated()
	{
		InitFromConfig();
	}

	/// <summary>
	/// Does nothing without the window or a camera. The window sits one unit further along z than
	/// the camera; yesno picks Yes/No buttons versus Close.
	/// </summary>
	void ShowRewardWindow(string text, bool yesno)
	{
		if (rewardWindow && MUI_Input.GetCamera())
		{
			rewardWindowText.text = text;
			rewardWindow.SetActive(true);
			rewardWindow.gameObject.transform.position = MUI_Input.GetCamera().gameObject.transform.position;
			Vector3 pos = rewardWindow.gameObject.transform.position;
			pos.z++;
			rewardWindow.gameObject.transform.position = pos;
			rewardWindowButtonYes.SetActive(yesno);
			rewardWindowButtonNo.SetActive(yesno);
			rewardWindowButtonClose.SetActive(!yesno);
			// Lets a component on the text object react to new text; no error if none listens.
			rewardWindowText.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnRewardWindowYes()
	{
		Log("Ads: OnRewardWindowYes");
		rewardWindow.SetActive(false);
		ShowRewardedVideo();
	}

	void OnRewardWindowNo()
	{
		Log("Ads: OnRewardWindowNo");
		rewardWindow.SetActive(false);
		// Dropping the callback means the caller is never told the offer was declined.
		finishedRewardCallback = null;
	}

	void OnRewardWindowClose()
	{
		Log("Ads: OnRewardWindowClose");
		rewardWindow.SetActive(false);
	}

	/// <summary>
	/// Order: initialized, supported, then cooldowns unless waived, then readiness. Example: with a
	/// 1200s delay and the last video 600s ago, 600 &lt; 1200 returns false. A type with no stored
	/// time is checked only against the common delay.
	/// </summary>
	bool CanShowRewarded(eRewardPlacement id, eRewardShowDelayType delayType)
	{
		if (!initialized) return false;
		if (!isSupported) return false;
		if (!rewardedVideoMissionFinished)
		{
			if (lastShowRewardTimes.ContainsKey(delayType))
			{
				if ((DateTime.Now - lastShowRewardTimes[delayType]).TotalSeconds < showRewardDelaysSec[delayType])
				{
					return false;
				}
			}
			if (lastShowRewardTime != DateTime.MinValue)
			{
				if ((DateTime.Now - lastShowRewardTime).TotalSeconds < showRewardDelayCommonSec)
				{
					return false;
				}
			}
		}
		if (!Advertisement.IsReady(AdsManager.PlacementFromId(id)))
		{
			// The requested placement is not ready, but the interstitial can stand in;
			// ShowRewardedVideo makes the same choice.
			if (interstitialPlacement.Length > 0 && Advertisement.IsReady(interstitialPlacement))
				return true;
			return false;
		}
		return true;
	}

	void OnFinishedMission()
	{
		rewardedVideoMissionFinished = true;
	}

	void ShowRewardedVideo()
	{
		AdsManager.Log("Ads: ShowRewardedVideo");
		if (!CanShowRewarded(showPlacement, showDelayType))
		{
			AdsManager.Log("Ads: ShowRewardedVideo -> !Can");
			return;
		}
		var options = new ShowOptions { resultCallback = HandleShowResult };
		if (Advertisement.IsReady(AdsManager.PlacementFromId(showPlacement)))
			Advertisement.Show(AdsManager.PlacementFromId(showPlacement), options);
		else if (interstitialPlacement.Length > 0 && Advertisement.IsReady(interstitialPlacement))
			Advertisement.Show(interstitialPlacement, options);
	}

    void HandleShowResult(ShowResult result)
	{
		AdsManager.Log("Ads: HandleShowResult - " + result);
		rewardedVideoClosed = true;
		// Only Finished counts as completed; Skipped and Failed report false.
		rewardedVideoCompleted = (result == ShowResult.Finished);
	}
}
