// The host's part, as Unity does it from the scene files: builds the objects of the scenes with the
// game's own components and the fields the inspector would set, and loads the scenes. Each root is
// built inactive and switched on at the end, so every Awake sees its fields set.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the persistent objects that Persistent builds, so the caller can reach the ads and store
/// windows and their texts.
/// </summary>
public class Managers
{
    public GameObject root, ads, rewardWindow, iap, iapWindow;
    public TextMesh rewardText, iapText;
    public GameConfig config;
}

/// <summary>
/// Holds the base scene objects that Base builds, so the caller can click buttons and read texts by
/// field.
/// </summary>
public class BaseScene
{
    public GameObject root, boxObject, videoButton, confirmWindow, confirmButton, confirmClose, infoButton, boosterWindow, tokenWindow, tokenClose;
    public GameObject gameAdButton, gameAdWindow, gameAdLogo, gameAdScreenshot, pilotsMenu, pilotIcon, hangarWindow, baseWindow, trainWindow, showRecruits, skillInfo;
    public GameObject briefingMenu, paymentWindow, tutorialPilots, rateButton;
    /// <summary>
    /// The boxButtons order is OK, CloseOffer, Yes, No, BuyGold, so index 0 is OK, 1 closes an
    /// offer and 4 is the purchase object. nationButtons holds one button per eNation value from 0
    /// to 3.
    /// </summary>
    public GameObject[] boxButtons, nationButtons;
    public TextMesh confirmTitle, confirmDescription, rewardName, gameAdTitle, gameAdDescription, fuelForMission, missionCode, hint, paymentText;
    public Renderer rewardIcon;
    public MessageBox messageBox;
    public AdsRewardedVideoButton video;
    public GameAdScreen gameAd;
    public MenuPilots menuPilots;
    public MUI_Scroll scroll;
}

public class FlightScene
{
    public GameObject root, hud, world, bombModeButton, gunButton, missileViewButton, forest, haze;
    public TextMesh cannon20mmText, rocketText, bombText, torpedoText, planesText, messageText;
    public Renderer gunTemp, accTemp;
    public PlaneSteering steering;
    /// <summary>
    /// Indexed like Player.planes: slot i holds the body flown for hangar plane i. A slot stays
    /// null if no active body for that plane was found.
    /// </summary>
    public PlaneBody[] planes;
    public PlaneBody enemy;
}

public static class Scenes
{
    public static string ServerFolder { get { return Path.Combine(AppContext.BaseDirectory, "server"); } }

    public static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The parent is set before localPosition, so x and y are offsets from the parent. An
        // object built with active false keeps its children out of play until it is switched on.
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    public static TextMesh Text(string name, GameObject parent, string text = "", float x = 0, float y = 0)
    {
        TextMesh tm = Obj(name, parent, x, y).AddComponent<TextMesh>();
        tm.text = text;
        // Every text also gets an MUI_Text beside its TextMesh.
        tm.gameObject.AddComponent<MUI_Text>();
        return tm;
    }

    /// <summary>A button whose click sends message to target, closes close and opens open.</summary>
    public static GameObject Button(string name, GameObject parent, GameObject target, string message, GameObject close = null, bool active = true, GameObject open = null)
    {
        GameObject go = Obj(name, parent, 0, 0, active);
        go.AddComponent<Renderer>();
        go.AddComponent<BoxCollider>();
        go.AddComponent<MUI_click_Effect>();
        // Callers pass a null target and an empty message for buttons that only close or open a
        // window, such as the box's OK button.
        MUI_click_Message click = go.AddComponent<MUI_click_Message>();
        click.target = target;
        click.message = message;
        click.closeWindow = close;
        click.openWindow = open;
        return go;
    }

    /// <summary>
    /// The player's planes in the hangar, one pilot seated in each; the first is the default. Each
    /// holds the plane it flies as (an inactive template, side by side at 300): the first a dive
    /// bomber, the second with a torpedo.
    /// </summary>
    public static PlayerPlane[] Hangar(int count)
    {
        GameObject hangar = Obj("Hangar", null);
        // Kept through scene loads, so the planes and their templates outlive the switches between
        // Base and Flight.
        UnityEngine.Object.DontDestroyOnLoad(hangar);
        PlayerPlane[] planes = new PlayerPlane[count];
        for (int i = 0; i < count; i++)
        {
            planes[i] = Obj("PlayerPlane " + i, hangar).AddComponent<PlayerPlane>();
            planes[i].isDefaultPlane = i == 0;
            // Each template is built inactive and placed at x = i * 80, height 300: plane 0 at (0,
            // 300, 0) and plane 1 at (80, 300, 0).
            GameObject flight = planes[i].flightPlane = Plane("Plane " + i, planes[i].gameObject, new Vector3(i * 80, 300, 0), false).gameObject;
            flight.AddComponent<Cannon20mm>();
            flight.AddComponent<RocketBay>();
            // Only the first plane can bomb from a dive. Only the second (i == 1) gets a torpedo
            // bay, so a count above 2 adds planes with neither.
            flight.AddComponent<BombBay>().diveBomber = i == 0;
            if (i == 1) flight.AddComponent<TorpedoBay>();
            Pilot pilot = new Pilot();
            pilot.Init(ePilotSkill.pilot);
            planes[i].pilots[0] = pilot;
            // Each pilot is also registered with Player, and its plane is added to Player.planes
            // in hangar order; Flight later uses that order to index its bodies.
            Player.AddPilot(pilot);
            Player.planes.Add(planes[i]);
        }
        PlayerPlanes.currentPlane = planes[0].gameObject;
        return planes;
    }

    /// <summary>The objects that live through every scene: the UI camera, config, ads and store.</summary>
    public static Managers Persistent()
    {
        Managers m = new Managers();
        // The root stays inactive until the end, so AdsManager and IAPManager wake only after
        // their window, text and button fields are assigned.
        m.root = Obj("Managers", null, 0, 0, false);
        UnityEngine.Object.DontDestroyOnLoad(m.root);
        GameObject cam = Obj("UICamera", m.root);
        cam.AddComponent<Camera>();
        cam.AddComponent<MUI_Input>();
        m.config = Obj("GameConfig", m.root).AddComponent<GameConfig>();
        m.config.serverUrl = "file://" + ServerFolder;

        m.ads = Obj("Ads", m.root);
        AdsManager ads = m.ads.AddComponent<AdsManager>();
        ads.rewardWindow = m.rewardWindow = Obj("RewardWindow", m.ads, 0, 0, false);
        ads.rewardWindowText = m.rewardText = Text("RewardText", m.rewardWindow);
        // All three reward window buttons send their message to the Ads object, where AdsManager
        // handles it.
        ads.rewardWindowButtonYes = Button("Yes", m.rewardWindow, m.ads, "OnRewardWindowYes");
        ads.rewardWindowButtonNo = Button("No", m.rewardWindow, m.ads, "OnRewardWindowNo");
        ads.rewardWindowButtonClose = Button("Close", m.rewardWindow, m.ads, "OnRewardWindowClose");

        m.iap = Obj("IAP", m.root);
        IAPManager iap = m.iap.AddComponent<IAPManager>();
        iap.infoWindow = m.iapWindow = Obj("IAPInfo", m.iap, 0, 0, false);
        iap.infoWindowText = m.iapText = Text("IAPInfoText", m.iapWindow);
        // With no target and no message, this button only closes the store info window.
        iap.infoWindowButtonClose = Button("Close", m.iapWindow, null, "", m.iapWindow);
        m.root.SetActive(true);
        return m;
    }

    public static BaseScene Base()
    {
        // Unity completes LoadScene on the next frame, so a frame runs before anything is built;
        // objects made earlier would belong to the scene being left.
        SceneManager.LoadScene("Base");
        Engine.Frame();
        BaseScene s = new BaseScene();
        s.root = Obj("Base", null, 0, 0, false);

        s.boxObject = Obj("MessageBox", s.root);
        s.messageBox = s.boxObject.AddComponent<MessageBox>();
        s.messageBox.tm = Text("BoxText", s.boxObject, "", -6, 2);
        s.messageBox.bkg = Obj("BoxBackground", s.boxObject).transform;
        s.messageBox.anchorL = Obj("BoxAnchor", s.boxObject, 6, 2).transform;
        // Two staff portraits and four commanders: six slots, matching the six names below.
        s.messageBox.portraits = new GameObject[2 + 4];
        string[] portraits = { "Nurse", "Mechanic", "Commander USA", "Commander UK", "Commander Germany", "Commander Japan" };
        for (int i = 0; i < portraits.Length; i++) s.messageBox.portraits[i] = Obj(portraits[i], s.boxObject);
        // Every box button except BuyGold closes the box. Yes also sends "Yes" to the box object.
        s.boxButtons = new GameObject[] {
            Button("OK", s.boxObject, null, "", s.boxObject),
            Button("CloseOffer", s.boxObject, null, "", s.boxObject),
            Button("Yes", s.boxObject, s.boxObject, "Yes", s.boxObject),
            Button("No", s.boxObject, null, "", s.boxObject),
            Obj("BuyGold", s.boxObject) };
        // BuyGold has no click message. Its purchase component is set to the "gold_100" item and
        // gets its own name and price texts.
        IAP_click_Purchase buy = s.boxButtons[4].AddComponent<IAP_click_Purchase>();
        buy.sku = "gold_100";
        buy.nameText = Text("BuyGoldName", s.boxButtons[4]);
        buy.priceText = Text("BuyGoldPrice", s.boxButtons[4]);
        // The message box shares this same array, so indices used on s.boxButtons match the box's
        // own.
        s.messageBox.buttons = s.boxButtons;

        Obj("Mechanic", s.root).AddComponent<Mechanic>();
        Obj("FuelExchange", s.root).AddComponent<FuelExchange>();
        BuildVideoButton(s);
        BuildGameAd(s);
        BuildPilotsMenu(s);

        // Built inactive; the caller switches it on to show the briefing. Its payment window
        // starts hidden as well.
        s.briefingMenu = Obj("BriefingMenu", s.root, 0, 0, false);
        MenuBriefing briefing = s.briefingMenu.AddComponent<MenuBriefing>();
        briefing.windowShow = s.paymentWindow = Obj("PaymentWindow", s.briefingMenu, 0, 0, false);
        briefing.textTokens = s.paymentText = Text("PaymentText", s.paymentWindow, "Pay 1 token");

        s.fuelForMission = Text("FuelForMission", s.root);
        s.fuelForMission.gameObject.AddComponent<FuelForMission>();
        s.missionCode = Text("MissionCode", s.root);
        s.missionCode.gameObject.AddComponent<MissionCode>();
        s.hint = Text("Hint", s.root);
        // With changeOnEnable set, the hint is asked to change its text each time it is enabled.
        s.hint.gameObject.AddComponent<HintText>().changeOnEnable = true;
        s.nationButtons = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Button names come from the enum value's name. InitNationOnClick on each button
            // carries its nation.
            s.nationButtons[i] = Button("Nation " + (eNation)i, s.root, null, "");
            s.nationButtons[i].AddComponent<InitNationOnClick>().nation = (eNation)i;
        }
        // Opens the pilots menu. That field is only set because BuildPilotsMenu runs above; built
        // earlier, open would be null.
        s.tutorialPilots = Button("PilotsButton", s.root, null, "", null, true, s.pilotsMenu);
        s.tutorialPilots.AddComponent<HideWhenTutorialBelow>().step = eTutorial.HangarPilots;
        s.rateButton = Obj("RateInStore", s.root);
        PlatformCondition rate = s.rateButton.AddComponent<PlatformCondition>();
        // Hidden on the four listed desktop variants; any show flag left unset keeps its default.
        rate.showIfWindowsOther = rate.showIfLinuxSteam = rate.showIfMacOsSteam = rate.showIfWindowsSteam = false;

        BaseMenu menu = Obj("BaseMenu", s.root).AddComponent<BaseMenu>();
        // BaseMenu treats these windows as the base's windows. All four must already exist, so
        // this comes after BuildPilotsMenu and the briefing menu.
        menu.windows = new GameObject[] { s.hangarWindow, s.trainWindow, s.pilotsMenu, s.briefingMenu };
        s.root.SetActive(true);
        return s;
    }

    static void BuildVideoButton(BaseScene s)
    {
        GameObject go = Obj("VideoReward", s.root);
        s.video = go.AddComponent<AdsRewardedVideoButton>();
        // The rewarded video is offered from the Base tutorial step on.
        s.video.requiredTutorial = eTutorial.Base;
        s.video.placement = eRewardPlacement.randomMixed;
        s.video.delayType = eRewardShowDelayType.menu;
        // The video button sends its message to its own parent, where AdsRewardedVideoButton is.
        s.videoButton = Button("VideoButton", go, go, "OnClickVideoReward");
        s.rewardIcon = Obj("RewardIcon", s.videoButton).AddComponent<Renderer>();
        Obj("RewardIcon", s.rewardIcon.gameObject).AddComponent<MeshCollider>();
        s.rewardName = Text("RewardName", s.videoButton);
        // One shown object, one icon and one name text; the arrays are expected to line up by
        // index.
        s.video.showObjects = new GameObject[] { s.videoButton };
        s.video.rewardIcons = new Renderer[] { s.rewardIcon };
        s.video.rewardNames = new TextMesh[] { s.rewardName };

        s.video.windowConfirm = s.confirmWindow = Obj("VideoConfirm", go, 0, 0, false);
        s.video.confirmTitle = s.confirmTitle = Text("ConfirmTitle", s.confirmWindow);
        s.video.confirmDescription = s.confirmDescription = Text("ConfirmDescription", s.confirmWindow);
        s.video.confirmButton = s.confirmButton = Button("Confirm", s.confirmWindow, go, "OnClickConfirmShowVideoReward");
        s.video.confirmButtonText = Text("ConfirmText", s.confirmButton);
        s.video.confirmInfoButton = s.infoButton = Button("Info", s.confirmWindow, go, "OnClickShowInfoVideoReward");
        // Close both tells the video component and closes the confirm window itself.
        s.confirmClose = Button("Close", s.confirmWindow, go, "OnClickCloseConfirmVideoReward", s.confirmWindow);

        s.video.windowInfoBooster = s.boosterWindow = Obj("BoosterInfo", go, 0, 0, false);
        TokenWindow booster = s.boosterWindow.AddComponent<TokenWindow>();
        // Only the booster window is flagged booster; the token window below keeps the default.
        booster.booster = true;
        booster.text = Text("BoosterInfoText", s.boosterWindow);
        Button("Close", s.boosterWindow, go, "OnClickCloseWindowBooster", s.boosterWindow);
        s.video.windowInfoToken = s.tokenWindow = Obj("TokenInfo", go, 0, 0, false);
        s.tokenWindow.AddComponent<TokenWindow>().text = Text("TokenInfoText", s.tokenWindow);
        s.tokenClose = Button("Close", s.tokenWindow, go, "OnClickCloseWindowToken", s.tokenWindow);
    }

    static void BuildGameAd(BaseScene s)
    {
        GameObject go = Obj("GameAd", s.root);
        s.gameAd = go.AddComponent<GameAdScreen>();
        // The game ad window hangs under the scene root, not under the GameAd object, and starts
        // hidden.
        s.gameAd.windowGameAd = s.gameAdWindow = Obj("GameAdWindow", s.root, 0, 0, false);
        // The main menu button sends no message; it only opens the game ad window.
        s.gameAd.mainMenuGameAdButton = s.gameAdButton = Button("GameAdButton", s.root, null, "", null, true, s.gameAdWindow);
        s.gameAdButton.AddComponent<MUI_effect_Pulse>();
        s.gameAd.mainMenuGameAdButtonText = s.gameAdTitle = Text("GameAdTitle", s.root);
        s.gameAdTitle.gameObject.AddComponent<MUI_effect_Pulse>();
        s.gameAd.logoTex = s.gameAdLogo = Obj("GameAdLogo", s.gameAdWindow);
        s.gameAdLogo.AddComponent<Renderer>();
        s.gameAd.description = s.gameAdDescription = Text("GameAdDescription", s.gameAdWindow);
        s.gameAd.screenshotTex = s.gameAdScreenshot = Obj("GameAdScreenshot", s.gameAdWindow);
        s.gameAdScreenshot.AddComponent<Renderer>();
        // The screenshot display time is set to 3 seconds.
        s.gameAd.screenshotShowTime = 3f;
        Button("Install", s.gameAdWindow, go, "OnGameAdInstall");
        Button("Next", s.gameAdWindow, go, "OnGameAdNextScreenshot");
        Button("Close", s.gameAdWindow, null, "", s.gameAdWindow);
    }

    static void BuildPilotsMenu(BaseScene s)
    {
        // The four windows start hidden. MenuPilots gets three of them, and BaseMenu gets the
        // pilots menu too.
        s.hangarWindow = Obj("HangarWindow", s.root, 0, 0, false);
        s.baseWindow = Obj("BaseWindow", s.root, 0, 0, false);
        s.trainWindow = Obj("TrainWindow", s.root, 0, 0, false);
        s.pilotsMenu = Obj("PilotsMenu", s.root, 0, 0, false);
        s.menuPilots = s.pilotsMenu.AddComponent<MenuPilots>();
        s.scroll = Obj("Scroll", s.pilotsMenu).AddComponent<MUI_Scroll>();
        // A single icon placed at y = 3 inside the scroll area.
        s.pilotIcon = Obj("PilotIcon", s.scroll.gameObject, 0, 3);
        s.pilotIcon.AddComponent<BoxCollider>();
        s.pilotIcon.AddComponent<PilotButton>().nameText = Text("PilotName", s.pilotIcon);
        s.menuPilots.icon = s.pilotIcon;
        s.menuPilots.trainWindow = s.trainWindow;
        s.menuPilots.hangarWindow = s.hangarWindow;
        s.menuPilots.baseWindow = s.baseWindow;
        s.menuPilots.buttonShowRecruit = s.showRecruits = Button("ShowRecruits", s.pilotsMenu, s.pilotsMenu, "OnShowRecruits");
        s.skillInfo = Obj("SkillInfo", s.pilotsMenu, 0, 0, false);
        s.menuPilots.infoSkillsDescr = new TextMesh[4];
        // Each text starts as a key built from the skill name for skill values 0 to 3, such as
        // "tSkillInfo_" followed by (ePilotSkill)0.
        for (int i = 0; i < 4; i++) s.menuPilots.infoSkillsDescr[i] = Text("SkillInfo " + i, s.skillInfo, "tSkillInfo_" + (ePilotSkill)i);
        // Each mode button sends its own name, such as "Assign", as the message to the pilots
        // menu.
        foreach (string mode in new[] { "Assign", "Train", "Recruit", "GoBack" }) Button(mode, s.pilotsMenu, s.pilotsMenu, mode);
    }

    /// <summary>The flight scene: the HUD and one enemy ahead; its Mission spawns the player's squadron from the hangar.</summary>
    public static FlightScene Flight()
    {
        // As in Base, a frame runs after LoadScene so the flight objects belong to the new scene.
        SceneManager.LoadScene("Flight");
        Engine.Frame();
        FlightScene f = new FlightScene();
        f.root = Obj("Flight", null, 0, 0, false);
        GameObject camera = Obj("Camera", f.root);
        camera.AddComponent<Camera>();
        camera.AddComponent<PlaneCamera>();
        Obj("Mission", f.root).AddComponent<Mission>();
        Obj("Fade", f.root).AddComponent<Fade>();
        Crosshair crosshair = Obj("Crosshair", f.root).AddComponent<Crosshair>();
        crosshair.gunSight = Obj("GunSight", crosshair.gameObject);
        // Only the gun sight starts visible; Crosshair.Setup switches among the three.
        crosshair.bombSight = Obj("BombSight", crosshair.gameObject, 0, 0, false);
        crosshair.diveSight = Obj("DiveSight", crosshair.gameObject, 0, 0, false);
        Message message = Obj("Message", f.root).AddComponent<Message>();
        message.textMesh = f.messageText = Text("MessageText", message.gameObject);

        f.world = Obj("World", f.root);
        // GraphicQuality's static fields are set before the component is added to the world.
        GraphicQuality.forest = f.forest = Obj("Forest", f.world);
        GraphicQuality.clouds = Obj("Clouds", f.world);
        GraphicQuality.cirrus = Obj("Cirrus", f.world);
        f.world.AddComponent<GraphicQuality>();
        f.world.AddComponent<InitiateLayerMasks>();
        f.world.AddComponent<Weather>().highQualityOnly = new GameObject[] { f.haze = Obj("Haze", f.world) };

        GameObject steeringObject = Obj("PlaneSteering", f.root);
        PlaneSteering ps = f.steering = steeringObject.AddComponent<PlaneSteering>();
        ps.ingameUI = f.hud = Obj("HUD", f.root);
        ps.cannon20mmText = f.cannon20mmText = Text("Cannon20mm", f.hud);
        ps.rocketText = f.rocketText = Text("Rockets", f.hud);
        ps.bombText = f.bombText = Text("Bombs", f.hud);
        ps.torpedoText = f.torpedoText = Text("Torpedoes", f.hud);
        ps.planesText = f.planesText = Text("PlanesCount", Obj("PlanesCounter", f.hud));
        ps.bombModeButton = f.bombModeButton = Button("BombMode", f.hud, steeringObject, "SwitchGunBomb");
        ps.gunButton = f.gunButton = Button("Gun", f.hud, steeringObject, "ShootGun");
        ps.aimButton = Button("Aim", f.hud, steeringObject, "Aim");
        ps.accelerateButton1 = Button("Afterburner", f.hud, steeringObject, "Accelerate");
        ps.lookBackButton = Button("LookBack", f.hud, steeringObject, "LookBack");
        ps.missileViewButton = f.missileViewButton = Button("MissileView", f.hud, camera, "MissileView");
        // A toggle pair: the MissionView button closes itself and opens the off button; the off
        // button starts hidden, opens the MissionView button and closes itself. After each click,
        // exactly one of the two is shown, and both send "MissionView" to the camera.
        ps.missileViewOffButton = Button("MissileViewOff", f.hud, camera, "MissileView", null, false, ps.missileViewButton);
        ps.missileViewOffButton.GetComponent<MUI_click_Message>().closeWindow = ps.missileViewOffButton;
        MUI_click_Message missileView = ps.missileViewButton.GetComponent<MUI_click_Message>();
        missileView.closeWindow = ps.missileViewButton;
        missileView.openWindow = ps.missileViewOffButton;
        ps.planesListButton = Button("PlanesList", f.hud, steeringObject, "");
        ps.menuButton = Button("Menu", f.hud, null, "");
        ps.menuButton.AddComponent<MUI_backButton>();
        // The true argument also collects inactive objects, such as the hidden off button. This
        // must follow every HUD button; anything added later is missed.
        ps.inGameButtonsColliders = f.hud.GetComponentsInChildren<Collider>(true);
        ps.gunTemp = f.gunTemp = Obj("GunTemperature", f.hud).AddComponent<Renderer>();
        ps.accTemp = f.accTemp = Obj("AfterburnerGauge", f.hud).AddComponent<Renderer>();
        ps.planeHP = Obj("PlaneHP", f.hud).AddComponent<Renderer>();
        // In bomb mode, the gun and aim buttons are hidden and a hint is shown.
        ps.hideInBombMode = new GameObject[] { ps.gunButton, ps.aimButton };
        ps.showInBombMode = new GameObject[] { Obj("BombHint", f.hud, 0, 0, false) };

        // The one enemy, built active at (0, 300, 400).
        f.enemy = Plane("Enemy", f.root, new Vector3(0, 300, 400));
        f.root.SetActive(true);
        // The search runs after activation, once the Mission has woken. Only bodies linked to a
        // hangar plane are stored, each at that plane's index in Player.planes.
        f.planes = new PlaneBody[Player.planes.Count];
        foreach (PlaneBody p in UnityEngine.Object.FindObjectsOfType(typeof(PlaneBody)))
            if (p.playerPlane != null) f.planes[Player.planes.IndexOf(p.playerPlane)] = p;
        return f;
    }

    static PlaneBody Plane(string name, GameObject parent, Vector3 position, bool active = true)
    {
        // Position is set in world space after parenting, so it does not depend on the parent's
        // position.
        GameObject go = Obj(name, parent, 0, 0, active);
        go.transform.position = position;
        PlaneBody plane = go.AddComponent<PlaneBody>();
        // Every plane gets a child roll node, plus a hull, an AI pilot, a gun and level of detail.
        plane.rollNode = Obj("Roll", go).transform;
        go.AddComponent<Hull>();
        go.AddComponent<AIPilot>();
        go.AddComponent<Gun>();
        go.AddComponent<L_O_D>();
        return plane;
    }
}
