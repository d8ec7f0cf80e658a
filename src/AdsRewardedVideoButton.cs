/*
 * Shows a reward button that, once the required tutorial step is reached, offers gold, a token or
 * a booster, either for watching a rewarded video or for free after enough finished missions. The
 * free path applies to paid builds and to players with any in-app purchase. Start loads config
 * thresholds and the saved mission counter, picks a reward through SelectPlacement and sets the
 * button state, and Update rechecks availability every half second of unscaled time. A click opens
 * the confirmation window, or acts at once without one; the reward is granted directly or through
 * AdsManager's callback. GiveReward reuses the same window as a receipt, and the next reward is
 * picked when that window closes, or right away when there is no window.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class AdsRewardedVideoButton : MonoBehaviour
{
    /// <summary>
    /// Tutorial step the player must have reached; while Tutorial.GetStep() is below it,
    /// CheckAvailable keeps the button disabled.
    /// </summary>
    public eTutorial            requiredTutorial;

    /// <summary>
    /// Fixed reward kind, or randomMixed to rotate through gold, token and booster each time
    /// SelectPlacement runs.
    /// </summary>
    public eRewardPlacement     placement;
    /// <summary>
    /// Passed unchanged to every AdsManager call and back through the video callback.
    /// </summary>
    public eRewardShowDelayType delayType;

    /// <summary>
    /// Each icon gets the chosen reward's material, and each name gets its localized label,
    /// whenever SelectPlacement runs.
    /// </summary>
    public Renderer[]   rewardIcons;
    public TextMesh[]   rewardNames;

    /// <summary>
    /// Hierarchies whose renderers, box and mesh colliders and click effects are switched to show
    /// the enabled state; the objects themselves stay active.
    /// </summary>
    public GameObject[] showObjects;

    /// <summary>
    /// Optional; when null, Click acts at once and GiveReward shows an AdsManager message instead
    /// of a receipt window.
    /// </summary>
    public GameObject   windowConfirm;

    public TextMesh     confirmTitle;
    public TextMesh     confirmDescription;

    public GameObject   confirmButton;
    public TextMesh     confirmButtonText;

    /// <summary>
    /// Shown only for token and booster rewards, since only they have info windows.
    /// </summary>
    public GameObject   confirmInfoButton;

    public GameObject   windowInfoBooster;
    public GameObject   windowInfoToken;


    /// <summary>
    /// Rotation slot 0 to 3 for randomMixed. It is saved as RewardedVideoLastType only on click, so
    /// the rotation advances only past slots that were actually clicked.
    /// </summary>
    protected int               nCurrSelectedTypeNum = 0;

    /// <summary>
    /// Concrete reward after randomMixed and the N fallbacks are resolved; when placement is
    /// randomMixed it ends as gold, token or booster.
    /// </summary>
    protected eRewardPlacement  selectedPlacement;

    /// <summary>
    /// Booster or token type for those rewards, or the gold amount for gold; rewardParam2 is the
    /// booster time value from Premium.
    /// </summary>
    protected int   rewardParam1 = 0;
    protected int   rewardParam2 = 0;

    protected float lastCheckTime = 0;
    /// <summary>
    /// Last state pushed to the UI, so SetButtonEnabled and the display analytics run only when the
    /// state changes.
    /// </summary>
    protected bool  disabled = false;

    /// <summary>
    /// Set once a reward was granted into the confirmation window; the next reward is picked only
    /// when that window is closed.
    /// </summary>
    protected bool  selectPlacementAfterCloseWindow = false;
    /// <summary>
    /// Set when an info window is opened from the confirmation window, so closing it reopens
    /// confirmation; Update clears it once the info window is no longer active in the hierarchy.
    /// </summary>
    protected bool  openConfirmWindowAfterBoosterWindow = false;
    protected bool  openConfirmWindowAfterTokenWindow = false;

    /// <summary>
    /// Missions to finish between free rewards; Start overrides it from the paid or free config
    /// key, and zero or less keeps the ad path.
    /// </summary>
    protected int   finishedMissionsCountForRewardWithoutAds = 5;
    protected int   finishedMissionsCountForRewardWithoutAds_paid = 3;
    /// <summary>
    /// Once true it is never reset here; a purchase made mid-session turns it on at the next Update
    /// check.
    /// </summary>
    protected bool  rewardWithoutWatchingAds = false;
    protected bool  onlyTokensAndBoostersRewards_paid = false;
    /// <summary>
    /// Player.finishedMissions at the last free reward, saved per nation so each nation counts
    /// separately.
    /// </summary>
    protected int   lastRewardWithoutAdsFinishedMissionsCnt = 0;


    /// <summary>
    /// Everything that affects rewardWithoutWatchingAds is loaded before SelectPlacement, because
    /// the booster time it picks depends on that flag. CheckAvailable(true) then forces the first
    /// enable, together with its analytics event.
    /// </summary>
    void Start()
    {
        if (Platform.paidGame)
        {
            if (GameConfig.HaveConfigValue("FinishedMissionsCountForRewardWithoutAds_paid"))
            {
                finishedMissionsCountForRewardWithoutAds = GameConfig.GetConfigValueAsInt("FinishedMissionsCountForRewardWithoutAds_paid");
            }
        }
        else
        {
            if (GameConfig.HaveConfigValue("FinishedMissionsCountForRewardWithoutAds"))
            {
                finishedMissionsCountForRewardWithoutAds = GameConfig.GetConfigValueAsInt("FinishedMissionsCountForRewardWithoutAds");
            }
        }

        if (GameConfig.HaveConfigValue("OnlyTokensAndBoostersRewards_paid"))
        {
            onlyTokensAndBoostersRewards_paid = GameConfig.GetConfigValueAsBool("OnlyTokensAndBoostersRewards_paid");
        }
        
        if (ObscuredPrefs.HasKey("LastRewardWithoutAdsFinishedMissionsCnt_" + Player.GetNation()))
        {
            lastRewardWithoutAdsFinishedMissionsCnt = ObscuredPrefs.GetInt("LastRewardWithoutAdsFinishedMissionsCnt_" + Player.GetNation());
        }

        // A threshold of zero or less leaves the ad path on, even for paid builds and paying
        // players.
        if (Player.HaveAnyInAppPurchases() || Platform.paidGame)
        {
            if (finishedMissionsCountForRewardWithoutAds > 0) rewardWithoutWatchingAds = true;
        }

        SelectPlacement();

        CheckAvailable(true);
    }

    void Update()
    {
        // Unscaled time keeps the check running while the game's time scale is zero.
        if (Time.unscaledTime - lastCheckTime > 0.5f)
        {
            // The placement is not reselected here, so an already chosen booster keeps the video
            // time value until SelectPlacement runs again.
            if (Player.HaveAnyInAppPurchases() && finishedMissionsCountForRewardWithoutAds > 0) rewardWithoutWatchingAds = true;

            CheckAvailable(false);
        }

        if (openConfirmWindowAfterBoosterWindow && windowInfoBooster != null && !windowInfoBooster.activeInHierarchy)
        {
            openConfirmWindowAfterBoosterWindow = false;
        }

        if (openConfirmWindowAfterTokenWindow && windowInfoToken != null && !windowInfoToken.activeInHierarchy)
        {
            openConfirmWindowAfterTokenWindow = false;
        }
    }

    /// <summary>
    /// Below the tutorial step the button is never usable. On the free path it is usable once
    /// enough missions are finished since the last free reward: threshold 5, last 12, finished 17
    /// is usable, while finished 16 is not. Otherwise AdsManager decides for this placement and
    /// delay type.
    /// </summary>
    void CheckAvailable(bool fromStart)
    {
        lastCheckTime = Time.unscaledTime;

        bool canUse = false;
        if (Tutorial.GetStep() < (int)requiredTutorial)
        {
            canUse = false;
        }
        else if (rewardWithoutWatchingAds)
        {
            if (Player.finishedMissions - lastRewardWithoutAdsFinishedMissionsCnt >= finishedMissionsCountForRewardWithoutAds)
            {
                canUse = true;
            }
        }
        else
        {
            if (AdsManager.CanShowRewardedVideo(selectedPlacement, delayType))
            {
                canUse = true;
            }
        }

        if (canUse)
        {
            // disabled starts false, so fromStart is needed for the first show to enable the UI
            // and send the display event.
            if (disabled || fromStart)
            {
                AdsManager.Log("Ads: AdsRewardedVideoButton -> enabled");
                disabled = false;
                SetButtonEnabled(true);
                GameAnalitycs.OnDisplayedRewardedVideoButton(selectedPlacement);
            }
        }
        else
        {
            if (!disabled)
            {
                AdsManager.Log("Ads: AdsRewardedVideoButton -> disabled");
                disabled = true;
                SetButtonEnabled(false);
            }
        }
    }


    /// <summary>
    /// Resolves the reward for the next click, stores its type and parameters in the fields, and
    /// refreshes the icons and names.
    /// </summary>
    void SelectPlacement()
    {
        if (placement == eRewardPlacement.randomMixed)
        {
            if (ObscuredPrefs.HasKey("RewardedVideoLastType"))
            {
                nCurrSelectedTypeNum = ObscuredPrefs.GetInt("RewardedVideoLastType");
                // Advances one slot past the last clicked one and wraps: saved 1 gives 2, saved 3
                // gives 0.
                nCurrSelectedTypeNum = (nCurrSelectedTypeNum + 1) % 4;
            }
            else
            {
                nCurrSelectedTypeNum = 0;
            }

            if (Platform.paidGame && onlyTokensAndBoostersRewards_paid)
            {
                // Even slots give a token and odd slots a booster, so slots 0 and 2 are tokens and
                // slots 1 and 3 are boosters.
                if (nCurrSelectedTypeNum % 2 == 0)
                {
                    selectedPlacement = eRewardPlacement.randomToken;
                }
                else
                {
                    selectedPlacement = eRewardPlacement.randomBooster;
                }
            }
            else
            {
                // Gold fills two of the four slots: 0 gold, 1 token, 2 gold, 3 booster.
                switch (nCurrSelectedTypeNum)
                {
                    case 0:
                        selectedPlacement = eRewardPlacement.randomGold;
                        break;
                    case 1:
                        selectedPlacement = eRewardPlacement.randomToken;
                        break;
                    case 2:
                        selectedPlacement = eRewardPlacement.randomGold;
                        break;
                    case 3:
                        selectedPlacement = eRewardPlacement.randomBooster;
                        break;
                    default:
                        selectedPlacement = eRewardPlacement.randomGold;
                        break;
                }
            }
        }
        else
        {
            selectedPlacement = placement;
        }

        if (selectedPlacement == eRewardPlacement.randomBooster)
        {
            rewardParam1 = (int)Premium.GetRandomBoosterType();
            // Free rewards and video rewards use different booster times, so a later change of the
            // free flag needs a reselect to take effect.
            if (rewardWithoutWatchingAds)
            {
                rewardParam2 = Premium.rewardWithoutAdsRandomBoosterTimeMin;
            }
            else
            {
                rewardParam2 = Premium.videoRewardRandomBoosterTimeMin;
            }

            // no reward for random booster N
            if (rewardParam1 == (int)eBooster.N)
            {
                // Falls into the gold branch below, which overwrites rewardParam1 with a gold
                // amount.
                selectedPlacement = eRewardPlacement.randomGold;
            }
        }
        else if (selectedPlacement == eRewardPlacement.randomToken)
        {
            rewardParam1 = (int)Premium.GetRandomTokenType();

            // no reward for random token N
            if (rewardParam1 == (int)eToken.N)
            {
                // Falls into the gold branch below, which overwrites the token type in
                // rewardParam1.
                selectedPlacement = eRewardPlacement.randomGold;
            }
        }

        if (selectedPlacement == eRewardPlacement.randomGold)
        {
            // The int overload of Random.Range excludes its upper bound, so the amount is 10 (roll
            // 0) or 15 (roll 1).
            rewardParam1 = 10 + 5 * Random.Range(0, 2);
        }

        if (rewardIcons != null)
        {
            for (int i = 0; i < rewardIcons.Length; ++i)
            {
                rewardIcons[i].material = GetRewardMaterial(selectedPlacement, rewardParam1, rewardParam2);
            }
        }

        if (rewardNames != null)
        {
            for (int i = 0; i < rewardNames.Length; ++i)
            {
                rewardNames[i].text = GetRewardName(selectedPlacement, rewardParam1, rewardParam2);
                // Lets any component on the text object that handles TextChanged react to the new
                // text; no receiver is required.
                rewardNames[i].gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
            }
        }
    }


    /// <summary>
    /// Toggles visibility and hit testing instead of SetActive. Click effects are searched in
    /// inactive children too, so all of them follow the state.
    /// </summary>
    void SetButtonEnabled(bool enable)
    {
        if (showObjects != null)
        {
            for (int i = 0; i < showObjects.Length; ++i)
            {
                SetButtonEnabled(showObjects[i].transform, enable);

                MUI_click_Effect[] mui_click_Effect = showObjects[i].GetComponentsInChildren<MUI_click_Effect>(true);
                if (mui_click_Effect != null)
                {
                    for (int h = 0; h < mui_click_Effect.Length; ++h) mui_click_Effect[h].SetEnabled(enable);
                }
            }
        }
    }


    /// <summary>
    /// Recurses through every descendant, switching the first Renderer and all box and mesh
    /// colliders on each.
    /// </summary>
    private void SetButtonEnabled(Transform t, bool enable)
    {
        var renderer = t.GetComponent<Renderer>();
        if (renderer != null) renderer.enabled = enable;

        var boxColliders = t.GetComponents<BoxCollider>();
        foreach (BoxCollider col in boxColliders) col.enabled = enable;

        var meshColliders = t.GetComponents<MeshCollider>();
        foreach (MeshCollider col in meshColliders) col.enabled = enable;

        foreach (Transform child in t)
            SetButtonEnabled(child, enable);
    }


    /// <summary>
    /// The label comes from the fields selectedPlacement and rewardParam1; the values passed in do
    /// not change the result. Placements other than the three reward kinds give an empty string.
    /// </summary>
    private string GetRewardName(eRewardPlacement id, int param1, int param2)
    {
        if (selectedPlacement == eRewardPlacement.randomBooster)
        {
            return Trl.GetFormat("tIAPBoosterNameFormat", Premium.GetBoosterName(rewardParam1));
        }
        else if (selectedPlacement == eRewardPlacement.randomToken)
        {
            return Trl.GetFormat("tIAPTokenNameFormat", Premium.GetTokenName(rewardParam1, false));
        }
        else if (selectedPlacement == eRewardPlacement.randomGold)
        {
            return Trl.GetFormat("tRewardGoldFormat", rewardParam1.ToString());
        }
        return string.Empty;
    }


    private Material GetRewardMaterial(eRewardPlacement id, int param1, int param2)
    {
        if (selectedPlacement == eRewardPlacement.randomBooster)
        {
            return Premium.GetBoosterMaterial(rewardParam1);
        }
        else if (selectedPlacement == eRewardPlacement.randomToken)
        {
            return Premium.GetTokenMaterial(rewardParam1);
        }
        else if (selectedPlacement == eRewardPlacement.randomGold)
        {
            // Loaded from Resources on each call; the cast gives null if the asset is not a
            // Material.
            return Resources.Load("TOKENS/Gold") as Material;
        }
        return null;
    }


    void OnClickVideoReward()
    {
        Click();
    }


    void Click()
    {
        // On the ad path, availability is checked again at click time, because the enabled state
        // can be up to half a second old.
        if (!rewardWithoutWatchingAds && !AdsManager.CanShowRewardedVideo(selectedPlacement, delayType)) return;

        // Saving the slot only here makes the next SelectPlacement move on from this reward.
        ObscuredPrefs.SetInt("RewardedVideoLastType", nCurrSelectedTypeNum);

        if (windowConfirm != null)
        {
            // open confirmation window

            windowConfirm.SetActive(true);

            if (confirmTitle != null)
            {
                if (rewardWithoutWatchingAds)
                {
                    confirmTitle.text = Trl.Get("tFreeRewardWndTitle");
                }
                else
                {
                    confirmTitle.text = Trl.Get("tVideoRewardWndTitle");
                }
                
                confirmTitle.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
            }

            if (confirmDescription != null)
            {
                if (rewardWithoutWatchingAds)
                {
                    // The description is formatted with the mission threshold.
                    confirmDescription.text = Trl.GetFormat("tFreeRewardWndDescr", finishedMissionsCountForRewardWithoutAds.ToString());
                }
                else
                {
                    confirmDescription.text = Trl.Get("tVideoRewardWndDescr");
                }

                confirmDescription.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
            }

            if (confirmButton != null)
            {
                confirmButton.SetActive(true);
            }

            if (confirmButtonText != null)
            {
                if (rewardWithoutWatchingAds)
                {
                    confirmButtonText.text = Trl.Get("tFreeRewardWndButton");
                }
                else
                {
                    confirmButtonText.text = Trl.Get("tVideoRewardWndButton");
                }

                confirmButtonText.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
            }

            if (confirmInfoButton != null)
            {
                confirmInfoButton.SetActive((selectedPlacement == eRewardPlacement.randomBooster) || (selectedPlacement == eRewardPlacement.randomToken));
            }

            // The click analytics event is sent only on the ad path.
            if (!rewardWithoutWatchingAds)
            {
                GameAnalitycs.OnClickedRewardedVideoButton(selectedPlacement);
            }
        }
        else if (rewardWithoutWatchingAds)
        {
            // no confirmation window -> give the free reward right now

            OnClickConfirmShowVideoReward();
        }
        else
        {
            // no confirmation window -> show ad right now

            string adMessage = Trl.GetFormat("tMessageRewardTypeForViewVideoAds", GetRewardName(selectedPlacement, rewardParam1, rewardParam2));

            // AdsManager shows its own confirmation with the reward label and reports the result
            // through CallbackOnFinishedVideoAdReward.
            AdsManager.ShowRewardedVideoWithConfirmMessage(adMessage, selectedPlacement, delayType, rewardParam1, rewardParam2, CallbackOnFinishedVideoAdReward);
        }
    }


    /// <summary>
    /// The free path saves the current mission count before granting, which makes CheckAvailable
    /// disable the button until the threshold is reached again. The ad path grants only from the
    /// video callback.
    /// </summary>
    void OnClickConfirmShowVideoReward()
    {
        if (rewardWithoutWatchingAds)
        {
            lastRewardWithoutAdsFinishedMissionsCnt = Player.finishedMissions;
            ObscuredPrefs.SetInt("LastRewardWithoutAdsFinishedMissionsCnt_" + Player.GetNation(), lastRewardWithoutAdsFinishedMissionsCnt);

            GiveReward(selectedPlacement, delayType, rewardParam1, rewardParam2);
        }
        else
        {
            GameAnalitycs.OnStartedRewardedVideo(selectedPlacement);

            AdsManager.ShowRewardedVideo(selectedPlacement, delayType, rewardParam1, rewardParam2, CallbackOnFinishedVideoAdReward);
        }
    }


    /// <summary>
    /// Grants from the values AdsManager passes back rather than from the current fields; an
    /// incomplete video only sends the skip event.
    /// </summary>
    void CallbackOnFinishedVideoAdReward(bool completed, eRewardPlacement id, eRewardShowDelayType delayType, int param1, int param2)
    {
        if (completed)
        {
            GiveReward(id, delayType, param1, param2);

            GameAnalitycs.OnCompletedRewardedVideo(id);
        }
        else
        {
            GameAnalitycs.OnSkippedRewardedVideo(id);
        }
    }


    /// <summary>
    /// Grants the reward, then shows the receipt in the confirmation window, or as an AdsManager
    /// message when there is no window.
    /// </summary>
    void GiveReward(eRewardPlacement id, eRewardShowDelayType delayType, int param1, int param2)
    {
        if (id == eRewardPlacement.randomBooster)
        {
            // param2 is the booster time value picked in SelectPlacement.
            Premium.AddBooster((eBooster)param1, param2);
        }
        else if (id == eRewardPlacement.randomToken)
        {
            Premium.AddToken((eToken)param1);
        }
        else if (id == eRewardPlacement.randomGold)
        {
            Player.AddGold(param1);
        }

        if (windowConfirm != null)
        {
            // open confirmation window

            openConfirmWindowAfterTokenWindow = false;
            // Any pending reopen after an info window is dropped, so closing an info window cannot
            // bring back a stale confirmation.
            openConfirmWindowAfterBoosterWindow = false;

            windowConfirm.SetActive(true);

            if (confirmTitle != null)
            {
                if (rewardWithoutWatchingAds)
                {
                    confirmTitle.text = Trl.Get("tFreeRewardWndReceivedTitle");
                }
                else
                {
                    confirmTitle.text = Trl.Get("tVideoRewardWndReceivedTitle");
                }

                confirmTitle.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
            }

            if (confirmDescription != null)
            {
                if (rewardWithoutWatchingAds)
                {
                    confirmDescription.text = Trl.GetFormat("tFreeRewardWndReceivedDescr", finishedMissionsCountForRewardWithoutAds.ToString());
                }
                else
                {
                    confirmDescription.text = Trl.Get("tVideoRewardWndReceivedDescr");
                }

                confirmDescription.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
            }

            if (confirmButton != null)
            {
                // Hiding the confirm and info buttons turns the window into a receipt that can
                // only be closed.
                confirmButton.SetActive(false);
            }

            if (confirmInfoButton != null)
            {
                confirmInfoButton.SetActive(false);
            }

            // The reward shown in the receipt stays selected until OnClickCloseConfirmVideoReward
            // picks the next one.
            selectPlacementAfterCloseWindow = true;
        }
        else
        {
            // no confirmation window -> show reward message right now

            string rewardMessage = Trl.GetFormat("tMessageRewardTypeForViewVideoAdsReceived", GetRewardName(id, param1, param2));
            
            AdsManager.ShowVideoRewardedMessage(rewardMessage);

            // With no window, the next reward is picked at once; on the free path the recheck
            // disables the button, since the counter was just reset.
            SelectPlacement();

            CheckAvailable(false);
        }
    }


    /// <summary>
    /// Acts only after a reward was granted; closing the window without confirming keeps the
    /// current reward.
    /// </summary>
    void OnClickCloseConfirmVideoReward()
    {
        if (selectPlacementAfterCloseWindow)
        {
            selectPlacementAfterCloseWindow = false;

            SelectPlacement();

            CheckAvailable(false);
        }
    }


    /// <summary>
    /// Hides the confirmation window, sets the static selection the info window reads, and flags
    /// that closing the info window should reopen confirmation.
    /// </summary>
    void OnClickShowInfoVideoReward()
    {
        if (selectedPlacement == eRewardPlacement.randomBooster && windowInfoBooster != null)
        {
            if (windowConfirm != null)
            {
                windowConfirm.SetActive(false);
            }

            Tokens.booster = (eBooster)rewardParam1;
            windowInfoBooster.SetActive(true);

            openConfirmWindowAfterBoosterWindow = true;
        }

        if (selectedPlacement == eRewardPlacement.randomToken && windowInfoToken != null)
        {
            if (windowConfirm != null)
            {
                windowConfirm.SetActive(false);
            }

            TokenWindow.videoRewardInfo = true;
            Tokens.token = (eToken)rewardParam1;
            windowInfoToken.SetActive(true);

            openConfirmWindowAfterTokenWindow = true;
        }
    }


    /// <summary>
    /// Reopens confirmation only if the booster window was opened from it and Update has not
    /// already cleared the flag.
    /// </summary>
    void OnClickCloseWindowBooster()
    {
        if (openConfirmWindowAfterBoosterWindow)
        {
            openConfirmWindowAfterBoosterWindow = false;

            if (windowConfirm != null)
            {
                windowConfirm.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Mirrors the booster close handler for the token info window.
    /// </summary>
    void OnClickCloseWindowToken()
    {
        if (openConfirmWindowAfterTokenWindow)
        {
            openConfirmWindowAfterTokenWindow = false;

            if (windowConfirm != null)
            {
                windowConfirm.SetActive(true);
            }
        }
    }
}
