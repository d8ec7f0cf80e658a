using UnityEngine;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

public class AdsTests
{
    int calls;
    bool completed;

    /// <summary>
    /// Counts calls and keeps the latest ok flag; the placement, type and two numbers are ignored.
    /// </summary>
    void Callback(bool ok, eRewardPlacement id, eRewardShowDelayType type, int p1, int p2) { calls++; completed = ok; }

    static Managers Start(string config = null)
    {
        Managers m = Scenes.Persistent();
        if (config != null) m.config.serverUrl = Game.Server(config);
        Engine.Run(0.1f);
        return m;
    }

    static bool Can(eRewardShowDelayType type) { return AdsManager.CanShowRewardedVideo(eRewardPlacement.randomGold, type); }

    [Fact]
    public void AFinishedVideoCallsBackOnceAndItsCooldownOutlivesARestart()
    {
        Game.New();
        Start();
        AdsManager.ShowRewardedVideo(eRewardPlacement.randomGold, eRewardShowDelayType.menu, 10, 0, Callback);
        // No callback yet: the result arrives only after the second of engine time that runs
        // below.
        Assert.Equal(0, calls);
        Engine.Run(1);
        Assert.Equal(1, calls);
        Assert.True(completed);
        Assert.False(Can(eRewardShowDelayType.menu));

        // After a reset and a restart the menu delay still blocks while the hangar type is free,
        // so the cooldown is kept per type across the restart.
        Engine.Reset();
        Game.Restart();
        Start();
        Assert.False(Can(eRewardShowDelayType.menu));
        Assert.True(Can(eRewardShowDelayType.hangar));
    }

    [Fact]
    public void TheRewardWindowShowsTheVideoOnYesOnlyAndTheCloseOnlyMessage()
    {
        Game.New();
        Managers m = Start();
        AdsManager ads = m.ads.GetComponent<AdsManager>();
        AdsManager.ShowRewardedVideoWithConfirmMessage("Watch?", eRewardPlacement.randomGold, eRewardShowDelayType.menu, 10, 0, Callback);
        Assert.True(m.rewardWindow.activeSelf && ads.rewardWindowButtonNo.activeSelf && !ads.rewardWindowButtonClose.activeSelf);
        Assert.Equal("Watch?", m.rewardText.text);
        // No closes the window with no video and no callback, so Advertisement.shown stays empty.
        ads.rewardWindowButtonNo.SendMessage("Click");
        Engine.Run(1);
        Assert.False(m.rewardWindow.activeSelf);
        Assert.Equal(0, calls);
        Assert.Empty(Advertisement.shown);

        AdsManager.ShowRewardedVideoWithConfirmMessage("Watch?", eRewardPlacement.randomGold, eRewardShowDelayType.menu, 10, 0, Callback);
        ads.rewardWindowButtonYes.SendMessage("Click");
        Engine.Run(1);
        Assert.Equal(1, calls);
        // The thank-you message reuses the window with only the close button and hides yes.
        AdsManager.ShowVideoRewardedMessage("Thanks");
        Assert.True(ads.rewardWindowButtonClose.activeSelf && !ads.rewardWindowButtonYes.activeSelf);
    }

    [Fact]
    public void ASkippedVideoReportsFalseAndStartsNoCooldown()
    {
        Game.New();
        Start();
        Advertisement.result = ShowResult.Skipped;
        AdsManager.ShowRewardedVideo(eRewardPlacement.randomGold, eRewardShowDelayType.menu, 10, 0, Callback);
        Engine.Run(1);
        Assert.Equal(1, calls);
        Assert.False(completed);
        Assert.True(Can(eRewardShowDelayType.menu));
    }

    [Theory]
    [InlineData("", false, false)]
    [InlineData("RewardedVideoCommon=0", false, true)]
    [InlineData("RewardedVideoCommon=0\nRewardedVideo_menu=0", true, true)]
    public void ThePerTypeAndSharedDelaysComeFromTheConfig(string config, bool menu, bool hangar)
    {
        Game.New();
        Start(config);
        AdsManager.ShowRewardedVideo(eRewardPlacement.randomGold, eRewardShowDelayType.menu, 10, 0, Callback);
        Engine.Frame();
        Assert.Equal(menu, Can(eRewardShowDelayType.menu));
        Assert.Equal(hangar, Can(eRewardShowDelayType.hangar));
    }

    [Fact]
    public void AFinishedMissionWaivesTheCooldownsForOneVideoAndTheInterstitialStandsIn()
    {
        Game.New();
        Start();
        AdsManager.ShowRewardedVideo(eRewardPlacement.randomGold, eRewardShowDelayType.menu, 10, 0, Callback);
        Engine.Frame();
        // The first video blocked the menu type; a finished mission lifts that block for the next
        // video.
        AdsManager.FinishedMission();
        Assert.True(Can(eRewardShowDelayType.menu));
        Advertisement.notReady.Add("randomGold");
        AdsManager.ShowRewardedVideo(eRewardPlacement.randomGold, eRewardShowDelayType.menu, 10, 0, Callback);
        Engine.Frame();
        // With randomGold not ready, the second request plays the interstitial in its place, and
        // the cooldown applies again.
        Assert.Equal(new[] { "randomGold", "interstitial" }, Advertisement.shown);
        Assert.False(Can(eRewardShowDelayType.menu));
        Advertisement.notReady.Add("interstitial");
        AdsManager.FinishedMission();
        // Once the interstitial is also not ready, a further finished mission leaves the menu type
        // blocked.
        Assert.False(Can(eRewardShowDelayType.menu));
    }
}
