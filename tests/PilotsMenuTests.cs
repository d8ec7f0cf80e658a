/*
 * Checks the pilots menu of the base scene in its Assign, Train and Recruit modes: the order of
 * listed pilots, seating a pilot, sending one to training, hiring, going back and the skill info.
 * Hire adds a pilot with a chosen skill to the player. Open builds the base, clicks the tutorial
 * pilots button and sends the mode name as a message to the menu. Buttons and Names read the
 * listed pilots back in their on-screen order, which the assertions compare.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PilotsMenuTests
{
    static Pilot Hire(string name, ePilotSkill skill)
    {
        Pilot p = new Pilot();
        p.Init(skill);
        p.name = name;
        Player.AddPilot(p);
        return p;
    }

    static BaseScene Open(string mode)
    {
        Scenes.Persistent();
        BaseScene b = Scenes.Base();
        b.tutorialPilots.SendMessage("Click");
        // The mode is chosen by message name, so "Assign", "Train" and "Recruit" are the menu's
        // own method names.
        b.pilotsMenu.SendMessage(mode);
        Engine.Run(0.1f);
        return b;
    }

    /// <summary>The pilot buttons in the order of the list: by rows, left column first.</summary>
    static PilotButton[] Buttons(BaseScene b)
    {
        // Sorting by descending y then by x reads a row left to right; e.g. buttons at (0,1),
        // (2,1) and (0,0) come in that order.
        return b.scroll.GetComponentsInChildren<PilotButton>().OrderBy(p => -p.transform.position.y).ThenBy(p => p.transform.position.x).ToArray();
    }

    /// <summary>
    /// Only the first line of a button's text is taken as the name.
    /// </summary>
    static string[] Names(BaseScene b) { return Buttons(b).Select(p => p.nameText.text.Split('\n')[0]).ToArray(); }

    [Fact]
    public void AssignListsBaseThenPlaneThenWoundedPilotsWithTheSeatsSkillAndSeatsTheClicked()
    {
        Game.New();
        PlayerPlane[] planes = Scenes.Hangar(2);
        string[] inPlanes = { planes[0].pilots[0].name, planes[1].pilots[0].name };
        // The gunner is not listed, and the order is base pilots, then plane pilots, then wounded.
        Hire("Wounded", ePilotSkill.pilot).wounded = true;
        Pilot rookie = Hire("Rookie", ePilotSkill.pilot);
        Hire("Gunner", ePilotSkill.gunner);
        BaseScene b = Open("Assign");
        Assert.Equal(new[] { "Rookie", inPlanes[0], inPlanes[1], "Wounded" }, Names(b));
        Assert.Equal(Vector3.zero, b.scroll.transform.localPosition);
        Assert.False(b.showRecruits.activeSelf);

        MenuPilots.seat = 0;
        // With seat 0 chosen, clicking Rookie seats him in plane 0 at once; after the list is
        // rebuilt the displaced pilot is first as a base pilot, followed by the two plane pilots
        // and Wounded.
        Buttons(b)[0].SendMessage("Click");
        Assert.Same(rookie, planes[0].pilots[0]);
        Engine.Run(0.1f);
        Assert.Equal(new[] { inPlanes[0], inPlanes[1], "Rookie", "Wounded" }, Names(b));
    }

    [Fact]
    public void TrainingListsRecruitsWithCyclingSkillsAndTheClickedPilotGoesToTraining()
    {
        Game.New();
        Scenes.Hangar(3);
        BaseScene b = Open("Train");
        PilotButton[] buttons = Buttons(b);
        Assert.InRange(buttons.Length - 3, 4, 6);
        // After the three hired pilots come 4 to 6 recruits; in recruit i the skill at (i - 3) mod
        // 4 on the second line is not 0, so the first recruit has skill 0 set and the fifth has it
        // again.
        for (int i = 3; i < buttons.Length; i++) Assert.NotEqual("0", buttons[i].nameText.text.Split('\n')[1].Split(' ')[(i - 3) % 4]);
        Assert.True(b.showRecruits.activeSelf);
        // Showing recruits scrolls the list to y 3.2, and a second click returns it to 0.
        b.showRecruits.SendMessage("Click");
        Assert.Equal(3.2f, b.scroll.transform.localPosition.y, 3);
        b.showRecruits.SendMessage("Click");
        Assert.Equal(0, b.scroll.transform.localPosition.y, 3);

        // The second button is the player's pilot 1, who is sent to training in its own window.
        buttons[1].SendMessage("Click");
        Assert.Same(Player.GetPilot(1), MenuPilots.pilotToTrain);
        Assert.True(b.trainWindow.activeSelf);
        Assert.False(b.pilotsMenu.activeSelf);
    }

    [Fact]
    public void HiringARecruitMovesItToThePlayerAndKeepsTheOtherRecruitsButNotTheirOwn()
    {
        Game.New();
        Scenes.Hangar(1);
        BaseScene b = Open("Recruit");
        // The first name is the hired pilot; clicking it does not add a pilot, and clicking the
        // third button hires recruits[1].
        string[] recruits = Names(b).Skip(1).ToArray();
        Buttons(b)[0].SendMessage("Click");
        Assert.Equal(1, Player.GetPilotsCount());
        Buttons(b)[2].SendMessage("Click");
        Engine.Run(0.1f);
        Assert.Equal(2, Player.GetPilotsCount());
        Assert.Equal(recruits[1], Player.GetPilot(1).name);
        // After hiring, the other recruits keep their order behind the two player pilots.
        Assert.Equal(recruits.Where((n, i) => i != 1), Names(b).Skip(2));
    }

    [Fact]
    public void GoBackOpensTheWindowOfTheModeOrReturnsFromRecruitingToTraining()
    {
        Game.New();
        Scenes.Hangar(1);
        BaseScene b = Open("Assign");
        b.pilotsMenu.SendMessage("GoBack");
        Assert.True(b.hangarWindow.activeSelf && !b.pilotsMenu.activeSelf);

        b.pilotsMenu.SetActive(true);
        // GoBack from Recruit stays in the pilots menu (training), and a second GoBack returns to
        // the base window.
        b.pilotsMenu.SendMessage("Recruit");
        b.pilotsMenu.SendMessage("GoBack");
        Assert.True(b.pilotsMenu.activeSelf);
        b.pilotsMenu.SendMessage("GoBack");
        Assert.True(b.baseWindow.activeSelf && !b.pilotsMenu.activeSelf);
    }

    [Fact]
    public void SkillInfoKeepsItsFirstLineAndClosingShowsTheScrollAgain()
    {
        // The tutorial step HangarPilots is used for this check of the skill info.
        Game.New(eTutorial.HangarPilots);
        Scenes.Hangar(1);
        BaseScene b = Open("Train");
        // Only the first line of the gunner's skill text is shown, in slot 1.
        Assert.Equal(Trl.Get("tSkillInfo_gunner").Split('\n')[0], b.menuPilots.infoSkillsDescr[1].text);
        string[] recruits = Names(b);
        b.skillInfo.SetActive(true);
        b.scroll.gameObject.SetActive(false);
        // Hiding the menu resets the skill info and shows the scroll again, and reopening it lists
        // a new set of names.
        b.pilotsMenu.SetActive(false);
        Assert.True(b.scroll.gameObject.activeSelf && !b.skillInfo.activeSelf);

        b.pilotsMenu.SetActive(true);
        Engine.Run(0.1f);
        Assert.NotEqual(recruits, Names(b));
    }
}
