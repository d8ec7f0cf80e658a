using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class GameAdTests
{
    const string Ad = "GameAd_Logo=logo.png\nGameAd_Icon=icon.png\nGameAd_Screen=screen1.png\nGameAd_Screen=screen2.png\n" +
        "GameAd_Title_EN=Sea Patrol\\nnew\nGameAd_Descr_EN=Fleet\nGameAd_PulseIcon=1\nGameAd_GoogleBundleID=com.example.sea\nGameAd_GoogleLink=https://store.example.com/sea\n";

    static BaseScene Start(string config)
    {
        Managers m = Scenes.Persistent();
        m.config.serverUrl = Game.Server(config);
        BaseScene b = Scenes.Base();
        Engine.Run(0.2f);
        return b;
    }

    static Texture Shown(GameObject o) { return o.GetComponent<Renderer>().material.mainTexture; }

    [Fact]
    public void OnAGoogleBuildTheAdShowsItsButtonImagesAndRotatingScreenshotsAndOpensTheStore()
    {
        Game.New();
        Platform.google = true;
        BaseScene b = Start(Ad);
        Assert.True(b.gameAdButton.activeSelf);
        Assert.Equal("Sea Patrol\nnew", b.gameAdTitle.text);
        Assert.Equal(4, Shown(b.gameAdButton).width);
        Assert.True(b.gameAdButton.GetComponent<MUI_effect_Pulse>().enabled);
        Assert.False(b.gameAdTitle.GetComponent<MUI_effect_Pulse>().enabled);
        Assert.True(b.gameAdLogo.activeSelf && b.gameAdScreenshot.activeSelf);
        Assert.Equal("Fleet", b.gameAdDescription.text);

        b.gameAdButton.SendMessage("Click");
        Assert.True(b.gameAdWindow.activeSelf);
        Texture first = Shown(b.gameAdScreenshot);
        Engine.Run(3.2f);
        Assert.NotSame(first, Shown(b.gameAdScreenshot));
        b.gameAdWindow.GetComponentsInChildren<MUI_click_Message>().First(c => c.message == "OnGameAdNextScreenshot").SendMessage("Click");
        Engine.Run(0.1f);
        Assert.Same(first, Shown(b.gameAdScreenshot));
        b.gameAdWindow.GetComponentsInChildren<MUI_click_Message>().First(c => c.message == "OnGameAdInstall").SendMessage("Click");
        Assert.Equal("https://store.example.com/sea", Application.openedUrls.Last());
    }

    [Fact]
    public void TheAdFallsBackToEnglishAndToTheGenericKeysAndHidesAMissingImage()
    {
        Game.New();
        Platform.google = true;
        ObscuredPrefs.SetString("Language", "DE");
        BaseScene b = Start(Ad.Replace("GameAd_Logo=logo.png", "GameAd_Logo=missing.png"));
        Assert.Equal("Sea Patrol\nnew", b.gameAdTitle.text);
        Assert.True(b.gameAdButton.activeSelf);
        Assert.False(b.gameAdLogo.activeSelf);

        Game.New();
        Platform.google = true;
        b = Start(Ad + Ad.Replace("GameAd_", "GameAd_Android_").Replace("Sea Patrol", "Android"));
        Assert.StartsWith("Android", b.gameAdTitle.text);
    }

    [Fact]
    public void WithoutABundleIdNothingShowsUntilALaterConfigHasOne()
    {
        Game.New();
        Platform.google = true;
        BaseScene b = Start(Ad.Replace("GameAd_GoogleBundleID", "GameAd_AmazonAppstoreBundleID"));
        Assert.False(b.gameAdButton.activeSelf || b.gameAdTitle.gameObject.activeSelf);
        Scenes.Obj("NewConfig", null).AddComponent<GameConfig>().serverUrl = Game.Server(Ad);
        Engine.Run(0.2f);
        Assert.True(b.gameAdButton.activeSelf);
    }

#if UNITY_ANDROID
    [Fact]
    public void OnAPhoneAGameThatIsInstalledIsNotPromotedAndOneThatIsNotIs()
    {
        Game.New();
        Platform.google = true;
        AndroidPhone.installedPackages.Add("com.example.sea");
        BaseScene b = Start(Ad);
        Assert.False(b.gameAdButton.activeSelf || b.gameAdTitle.gameObject.activeSelf);

        Game.New();
        Platform.google = true;
        AndroidPhone.installedPackages.Add("com.example.other");
        b = Start(Ad);
        Assert.True(b.gameAdButton.activeSelf);
    }
#else
    [Fact]
    public void TheInstallCheckReportsNotInstalledOffAndroidAndGoes()
    {
        Game.New();
        CheckAppInstalled check = new GameObject("Check").AddComponent<CheckAppInstalled>();
        check.isInstalled = true;
        CheckAppInstalled reported = null;
        check.resultCallback = c => reported = c;
        Engine.Frame();
        Assert.Same(check, reported);
        Assert.False(check.isInstalled);
        Assert.False(check.gameObject);
    }
#endif

    [Fact]
    public void GraphicQualitySwitchesAfterSixteenFramesAndWhenLowResFlips()
    {
        Game.New();
        FlightScene f = Scenes.Flight();
        Shader.globalMaximumLOD = 0;
        Engine.Run(14 / 60f);
        Assert.Equal(0, Shader.globalMaximumLOD);
        Engine.Run(3 / 60f);
        Assert.Equal(300, Shader.globalMaximumLOD);
        ObscuredPrefs.SetInt("Check_lowRes", 1);
        Engine.Frame();
        Assert.Equal(200, Shader.globalMaximumLOD);
        Assert.Equal(0.8f, L_O_D.mul);
        Assert.False(f.forest.activeSelf || GraphicQuality.clouds.activeSelf || GraphicQuality.cirrus.activeSelf);
        Assert.False(f.haze.activeSelf);
        Assert.Equal(256, AIPilot.groundLayerMask);
        Assert.Equal(512, AIPilot.hullLayerMask);
        Assert.Equal(768, AIPilot.hullGroundLayerMask);
    }

    [Theory]
    [InlineData("linuxStandalone", false, false, false)]
    [InlineData("linuxStandalone steam", false, true, true)]
    [InlineData("winStandalone", true, false, true)]
    [InlineData("winStandalone steam", true, true, false)]
    [InlineData("macOsStandalone steam", true, true, false)]
    [InlineData("google", false, true, true)]
    public void PlatformConditionShowsHidesOrDestroys(string platforms, bool destroy, bool hideSteam, bool shown)
    {
        Game.New();
        bool linux = Platform.linuxStandalone;
        Platform.linuxStandalone = false;
        foreach (string p in platforms.Split(' ')) typeof(Platform).GetField(p).SetValue(null, true);
        GameObject o = Scenes.Obj("Condition", null, 0, 0, false);
        PlatformCondition c = o.AddComponent<PlatformCondition>();
        c.destroyIfNotShow = destroy;
        c.showIfWindowsSteam = c.showIfMacOsSteam = !hideSteam;
        o.SetActive(true);
        Engine.Frame();
        Platform.linuxStandalone = linux;
        Platform.winStandalone = Platform.macOsStandalone = false;
        Assert.Equal(shown, o && o.activeSelf);
        Assert.Equal(!shown && destroy, !o);
    }
}
