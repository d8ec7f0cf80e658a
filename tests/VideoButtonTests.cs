/*
 * Drives the base scene's rewarded-video button through its offers: gold, token and booster, a
 * full token set, a scene without a confirm window, hidden states, and free rewards for buyers.
 * Each test starts a new game, loads the persistent managers before the base scene, and runs the
 * engine briefly so the button can settle. Clicks are sent as "Click" messages, and rewards are
 * checked on Player and Premium.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

public class VideoButtonTests
{
    /// <summary>
    /// A stored 0 leads to a token offer and 2 to a booster offer. A negative value leaves the
    /// preference alone, so the new game's default applies.
    /// </summary>
    static BaseScene Start(int lastClicked = -1)
    {
        if (lastClicked >= 0) ObscuredPrefs.SetInt("RewardedVideoLastType", lastClicked);
        Scenes.Persistent();
        BaseScene b = Scenes.Base();
        Engine.Run(0.2f);
        return b;
    }

    /// <summary>
    /// Visibility is read from the renderer, because a hidden button keeps its GameObject.
    /// </summary>
    static bool Shown(BaseScene b)
    {
        return b.videoButton.GetComponent<Renderer>().enabled;
    }

    [Fact]
    public void TheGoldOfferIsGivenAfterTheVideoAndTheTokenOfferComesNext()
    {
        Game.New();
        BaseScene b = Start();
        // The reward text starts with the amount, so "15 gold" parses to 15.
        int gold = int.Parse(b.rewardName.text.Split(' ')[0]);
        Assert.Contains(gold, new[] { 10, 15 });
        b.videoButton.SendMessage("Click");
        Assert.True(b.confirmWindow.activeSelf);
        Assert.Equal(Trl.Get("tVideoRewardWndTitle"), b.confirmTitle.text);
        Assert.False(b.infoButton.activeSelf);
        b.confirmButton.SendMessage("Click");
        // The reward is only credited after this short run, not on the click itself.
        Engine.Run(0.1f);
        Assert.Equal(gold, Player.gold);
        Assert.Equal(Trl.Get("tVideoRewardWndReceivedTitle"), b.confirmTitle.text);
        Assert.False(b.confirmButton.activeSelf);
        // Closing the received window moves the offer on to a token and hides the button until
        // another video.
        b.confirmClose.SendMessage("Click");
        Assert.StartsWith("Token #", b.rewardName.text);
        Assert.False(Shown(b));
    }

    [Fact]
    public void ATokenOfferShowsItsInfoWindowAndGoesBackToTheConfirmWindow()
    {
        Game.New();
        BaseScene b = Start(0);
        Assert.Equal("Token", b.rewardIcon.material.name);
        b.videoButton.SendMessage("Click");
        b.infoButton.SendMessage("Click");
        Assert.False(b.confirmWindow.activeSelf);
        // The info text is the reward name, a newline, then the translated token description.
        Assert.Equal(b.rewardName.text + "\n" + Trl.Get("tTokenVideoRewardInfo"), b.tokenWindow.GetComponent<TokenWindow>().text.text);
        b.tokenClose.SendMessage("Click");
        Assert.True(b.confirmWindow.activeSelf);
        b.confirmButton.SendMessage("Click");
        Engine.Run(0.1f);
        // Exactly one token is granted, summed across every slot.
        Assert.Equal(1, Premium.tokens.Sum());
    }

    [Fact]
    public void ABoosterOfferNamesItsBoosterInTheInfoWindow()
    {
        Game.New();
        BaseScene b = Start(2);
        b.videoButton.SendMessage("Click");
        b.infoButton.SendMessage("Click");
        TextMesh info = b.boosterWindow.GetComponent<TokenWindow>().text;
        Assert.True(b.boosterWindow.activeSelf);
        Assert.Equal(Trl.Get("tBooster_" + Tokens.booster), info.text);
        Assert.Contains(info.text, b.rewardName.text);
    }

    [Fact]
    public void WithEveryTokenOwnedTheTokenOfferFallsBackToGold()
    {
        Game.New();
        // With every slot owned there is no token left to offer, so a token turn falls back to
        // gold.
        for (int i = 0; i < Premium.tokens.Length; i++) Premium.tokens[i] = 1;
        BaseScene b = Start(0);
        Assert.EndsWith(" gold", b.rewardName.text);
    }

    [Fact]
    public void WithoutAConfirmWindowTheVideoGoesThroughTheRewardWindow()
    {
        Game.New();
        Managers m = Scenes.Persistent();
        BaseScene b = Scenes.Base();
        // With no confirm window, the click goes through the AdsManager reward window on the
        // persistent managers.
        b.video.windowConfirm = null;
        Engine.Run(0.2f);
        string offer = b.rewardName.text;
        b.videoButton.SendMessage("Click");
        Assert.Equal(Trl.GetFormat("tMessageRewardTypeForViewVideoAds", offer), Game.Unwrapped(m.rewardText));
        m.ads.GetComponent<AdsManager>().rewardWindowButtonYes.SendMessage("Click");
        Engine.Run(0.1f);
        Assert.Equal(Trl.GetFormat("tMessageRewardTypeForViewVideoAdsReceived", offer), Game.Unwrapped(m.rewardText));
        Assert.Equal(offer, Player.gold + " gold");
    }

    [Fact]
    public void AHiddenButtonHasItsCollidersOffUntilAVideoCanBeShown()
    {
        Game.New(eTutorial.Hangar);
        Scenes.Persistent();
        BaseScene b = Scenes.Base();
        // An extra collider on a child checks that all child colliders are switched off, not only
        // the button's own.
        b.rewardIcon.gameObject.AddComponent<BoxCollider>();
        Engine.Run(0.2f);
        Assert.False(Shown(b));
        Assert.All(b.videoButton.GetComponentsInChildren<Collider>(true), c => Assert.False(c.enabled));

        Game.New();
        // With these placements not ready, the button stays hidden. Once they are cleared, 0.6
        // seconds is enough for it to show.
        Advertisement.notReady.UnionWith(new[] { "randomGold", "interstitial" });
        b = Start();
        Assert.False(Shown(b));
        Advertisement.notReady.Clear();
        Engine.Run(0.6f);
        Assert.True(Shown(b));
        Assert.All(b.videoButton.GetComponentsInChildren<Collider>(true), c => Assert.True(c.enabled));
    }

    [Fact]
    public void ABuyerGetsAFreeRewardEveryFiveMissionsCountedPerNation()
    {
        // The purchase log entry marks the player as a buyer. So the click offers a free reward,
        // and no ad is shown.
        Game.New(eTutorial.Finished, 5);
        Player.AddInAppPurchaseLog("gold_100");
        BaseScene b = Start();
        b.videoButton.SendMessage("Click");
        Assert.Equal(Trl.Get("tFreeRewardWndTitle"), b.confirmTitle.text);
        b.confirmButton.SendMessage("Click");
        Assert.True(Player.gold > 0);
        Assert.Empty(Advertisement.shown);
        b.confirmClose.SendMessage("Click");
        Assert.False(Shown(b));

        // Switching to nation 1 after a reset checks that the count is kept per nation. Here the
        // free reward is granted straight away through the reward text.
        Engine.Reset();
        Player.SetNation(1);
        Managers m = Scenes.Persistent();
        b = Scenes.Base();
        b.video.windowConfirm = null;
        Engine.Run(0.2f);
        Assert.True(Shown(b));
        string offer = b.rewardName.text;
        b.videoButton.SendMessage("Click");
        Assert.Equal(Trl.GetFormat("tMessageRewardTypeForViewVideoAdsReceived", offer), Game.Unwrapped(m.rewardText));
        Assert.Empty(Advertisement.shown);
        Assert.False(Shown(b));
    }
}
