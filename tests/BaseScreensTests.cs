/*
 * Tests the base screen: the message box with its portraits, buttons and wrapped text, and the
 * mechanic's remarks. It also covers the random fuel offer, the briefing checks, the base texts,
 * the nation buttons and the tutorial object. Start builds the persistent and base scenes and runs
 * 0.1 s of engine time. Offered and Offer replay a base start under fixed random seeds to find or
 * count fuel offers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BaseScreensTests
{
    static BaseScene Start()
    {
        Scenes.Persistent();
        BaseScene b = Scenes.Base();
        Engine.Run(0.1f);
        return b;
    }

    /// <summary>
    /// Flags come back in the order given, so assertions name boxes by index.
    /// </summary>
    static bool[] Active(GameObject[] objects) { return objects.Select(o => o.activeSelf).ToArray(); }

    [Fact]
    public void AQuestionShowsTheNationsPortraitItsButtonsAndTheWrappedTextUntilYes()
    {
        Game.New();
        BaseScene b = Start();
        Player.SetNation(2);
        Radio.MessageBase("Briefing");
        MessageBox.ShowYesNo("Shall we attack the convoy at dawn, commander?");
        Assert.True(MessageBox.IsOpen());
        // Nation 2 lights portrait 4 of six; a later test sees nation 3 light portrait 5, and the
        // nurse uses portrait 0.
        Assert.Equal(new[] { false, false, false, false, true, false }, Active(b.messageBox.portraits));
        // A yes/no question shows buttons 2 and 3 of five; clicking 2 answers yes, and in the fuel
        // offer below 3 answers no.
        Assert.Equal(new[] { false, false, true, true, false }, Active(b.boxButtons));
        // Words wrap whole: "Shall we attack the" has 19 characters, and adding " convoy" would
        // make 26, so that word moves down; the text ends in two newlines.
        Assert.Equal("Shall we attack the\nconvoy at dawn,\ncommander?\n\n", b.messageBox.tm.text);
        // Compared to three decimals, so the background must sit at 0.1.
        Assert.Equal(5 - 4.9f, b.messageBox.bkg.localPosition.y, 3);
        Assert.Equal(8, ColorSetup.current);
        b.boxButtons[2].SendMessage("Click");
        Assert.True(MessageBox.yes);
        Assert.False(MessageBox.IsOpen());
        Assert.Equal(0, ColorSetup.current);
        Assert.Equal("", Radio.current);

        MessageBox.ShowNurse("Rest");
        Assert.True(b.messageBox.portraits[0].activeSelf && b.boxButtons[0].activeSelf);
        // Opening a new box resets yes to false.
        Assert.False(MessageBox.yes);
        MessageBox.ShowGoldInApp();
        // The in-app gold box shows buttons 1 and 4, or only button 0 once in-app purchases are
        // off.
        Assert.Equal(new[] { false, true, false, false, true }, Active(b.boxButtons));
        Platform.useIAP = false;
        MessageBox.ShowGoldInApp();
        Assert.Equal(new[] { true, false, false, false, false }, Active(b.boxButtons));
    }

    [Fact]
    public void TheMechanicSpeaksOfSeveralDamagedPlanesOrAfterAMissionOfNone()
    {
        Game.New();
        PlayerPlane[] planes = Scenes.Hangar(2);
        BaseScene b = Start();
        Engine.Run(4);
        Assert.False(MessageBox.IsOpen());

        Engine.Reset();
        Mechanic.ShowNoDamagedPlanesText();
        b = Start();
        Engine.Run(4);
        Assert.Equal(Trl.Get("t_MechanicAllPlanesOK"), Game.Unwrapped(b.messageBox.tm));

        Engine.Reset();
        // Player.planes holds a null entry here, and the two planes at hp 10 still bring the
        // damaged text.
        Player.planes.Add(null);
        planes = Scenes.Hangar(2);
        planes[0].hp = planes[1].hp = 10;
        b = Start();
        Engine.Run(4);
        Assert.Equal(Trl.Get("t_MechanicPlanesDamaged"), Game.Unwrapped(b.messageBox.tm));
        Assert.Equal("MechanicPlanesDamaged", Radio.current);
    }

    /// <summary>A start of the base with the given random draws; the box when the fuel offer came.</summary>
    static BaseScene Offered(int fuel, int seed)
    {
        Game.New(eTutorial.Finished, 5);
        Player.AddFuel(fuel);
        Random.InitState(seed);
        BaseScene b = Start();
        // The box must stay shut for 4.8 s and be open by 5.1 s, so the offer comes in that
        // window; no box means this seed drew no offer.
        Engine.Run(4.8f, 0.1f);
        Assert.False(MessageBox.IsOpen());
        Engine.Run(0.3f, 0.1f);
        return MessageBox.IsOpen() ? b : null;
    }

    static BaseScene Offer(int fuel)
    {
        // First throws if none of seeds 1 to 40 gives an offer.
        return Enumerable.Range(1, 40).Select(seed => Offered(fuel, seed)).First(b => b != null);
    }

    [Fact]
    public void TheFuelOfferSellsTheTiersFuelForGoldOnYesOnly()
    {
        BaseScene b = Offer(6200);
        // 6200 fuel brings the 5000 tier for 15 gold; yes leaves 6200 - 5000 = 1200 fuel and 15
        // gold.
        Assert.Equal(Trl.GetFormat("t_MechanicSellFuelQuestion", "5000", "15"), Game.Unwrapped(b.messageBox.tm));
        b.boxButtons[2].SendMessage("Click");
        Engine.Run(0.2f);
        Assert.Equal(1200, Player.fuel);
        Assert.Equal(15, Player.gold);

        b = Offer(2500);
        // 2500 fuel brings the 1000 tier for 5 gold; no leaves fuel and gold untouched.
        Assert.Equal(Trl.GetFormat("t_MechanicSellFuelQuestion", "1000", "5"), Game.Unwrapped(b.messageBox.tm));
        b.boxButtons[3].SendMessage("Click");
        Engine.Run(0.2f);
        Assert.Equal(2500, Player.fuel);
        Assert.Equal(0, Player.gold);
    }

    [Fact]
    public void TheFuelOfferComesAboutOneStartInFourAndNeverBelow1500()
    {
        // One start in four over 40 seeds is about 10, and 4 to 18 offers pass; at 1499 fuel no
        // seed gives an offer.
        Assert.InRange(Enumerable.Range(1, 40).Count(seed => Offered(1500, seed) != null), 4, 18);
        Assert.All(Enumerable.Range(1, 40), seed => Assert.Null(Offered(1499, seed)));
    }

    [Fact]
    public void TheBriefingRefusesWithoutAPilotOrFuelElseShowsTheBriefingThenThePayment()
    {
        Game.New();
        PlayerPlane[] planes = Scenes.Hangar(2);
        planes[0].pilots[0] = planes[1].pilots[0] = null;
        BaseScene b = Start();
        b.briefingMenu.SetActive(true);
        // With no pilot in either plane, the briefing closes again and the refusal is shown.
        Assert.Equal(Trl.Get("t_NoPlanesForFly"), Game.Unwrapped(b.messageBox.tm));
        Assert.False(b.briefingMenu.activeSelf);

        planes[1].pilots[0] = new Pilot();
        Player.AddFuel(200);
        b.briefingMenu.SetActive(true);
        // The refusal names 100, the amount that is added below and that lets the briefing open.
        Assert.Equal(Trl.GetFormat("t_NoFuelForPlanes", "100"), Game.Unwrapped(b.messageBox.tm));
        Assert.Equal("Radio: NoFuelForPlanes", "Radio: " + Radio.current);
        b.boxButtons[0].SendMessage("Click");

        Player.AddFuel(100);
        Platform.paidGame = true;
        b.briefingMenu.SetActive(true);
        Assert.Equal(BriefingGenerator.GetBriefing().Replace("\n", " "), Game.Unwrapped(b.messageBox.tm));
        Assert.False(b.paymentWindow.activeSelf);
        // In a paid game, clicking the briefing box's button opens the payment window after one
        // frame.
        b.boxButtons[0].SendMessage("Click");
        Engine.Frame();
        Assert.True(b.paymentWindow.activeSelf);
        Assert.Equal(Trl.Get("tMissionTokens_paid"), Game.Unwrapped(b.paymentText));
    }

    [Fact]
    public void TheBaseTextsShowFuelNeedsMissionCodeAndHints()
    {
        Game.New(eTutorial.Finished, 12);
        Scenes.Hangar(2)[1].pilots[0] = null;
        MissionGenerator.campaignID = 1;
        MissionGenerator.missionID[1] = 3;
        MissionGenerator.locationID = 5;
        MissionGenerator.countryID = 2;
        BaseScene b = Start();
        Assert.Equal("300", b.fuelForMission.text);
        // Built from the values set above: campaign 1, mission 3 of campaign 1, location 5 and
        // country 2; the 12 passed to Game.New appears as FM12.
        Assert.Equal("N0 FM12 C1 M3 L5 K2", b.missionCode.text);
        string hint = b.hint.text;
        Assert.StartsWith("Hint:", Game.Unwrapped(b.hint));
        b.hint.gameObject.SetActive(false);
        b.hint.gameObject.SetActive(true);
        // Hiding and showing the hint again picks a new text, which the Fade text also carries.
        Assert.NotEqual(hint, b.hint.text);
        Assert.Equal(Fade.text, Game.Unwrapped(b.hint));
    }

    [Fact]
    public void ANationButtonSetsTheNationItsAchievementsAndPortrait()
    {
        Game.New();
        BaseScene b = Start();
        b.nationButtons[3].SendMessage("Click");
        Assert.Equal(3, Player.GetNation());
        Assert.Equal(3, Achievements.nation);
        MessageBox.Show("Welcome");
        Assert.True(b.messageBox.portraits[5].activeSelf);
    }

    [Fact]
    public void TheTutorialObjectGoesBelowItsStepAndStaysFromItOn()
    {
        Game.New(eTutorial.Hangar);
        BaseScene b = Start();
        // The pilots tutorial object is off at the Hangar step and on from HangarPilots.
        Assert.False(b.tutorialPilots);
        Game.New(eTutorial.HangarPilots);
        b = Start();
        Assert.True(b.tutorialPilots);
    }
}
