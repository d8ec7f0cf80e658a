/*
 * Drives the flight scene with simulated input and engine time, then checks what the player sees
 * and controls. The tests cover how steering turns on for PC and mobile, mouse and tilt pitch,
 * bomb, dive and missile-view modes, aiming, weapon counts and heat, the afterburner, pause,
 * switching planes and how a mission ends. Each test resets static state with Game.New and builds
 * a hangar and then a flight through Scenes. It then alternates Input changes with Engine.Run or
 * Engine.Frame before asserting on the scene, PlaneSteering, PlaneCamera and Player statics. Fly
 * and Press wrap the usual setup and a timed key press, and Empty zeroes a plane's four weapon
 * stores.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class FlightTests
{
    /// <summary>
    /// Integer division halves the screen size, so on an odd width the centre is rounded down; z
    /// stays 0 as mouse positions are screen coordinates.
    /// </summary>
    static Vector3 Centre { get { return new Vector3(Screen.width / 2, Screen.height / 2, 0); } }

    /// <summary>A flight with the player's planes; the mouse at the centre has turned steering on.</summary>
    static FlightScene Fly(int planes = 2)
    {
        // The hangar has to exist before Scenes.Flight, because the flight's planes are the
        // hangar's planes in the same order (see the squadron test).
        Scenes.Hangar(planes);
        FlightScene f = Scenes.Flight();
        Input.mousePosition = Centre;
        // The mouse is centred before running, so once start-up has passed steering turns on
        // without a separate step, as the first test traces frame by frame.
        Engine.Run(2.5f);
        return f;
    }

    /// <summary>Holds the keys for the time, then lets a frame pass without them.</summary>
    static void Press(string keys, float seconds = 1 / 60f)
    {
        // Keys are joined with '+', so "left shift+space" holds both at once for the whole run.
        foreach (string key in keys.Split('+')) Input.SetKey(key, true);
        Engine.Run(seconds);
        foreach (string key in keys.Split('+')) Input.SetKey(key, false);
        // The frame after release lets the game see the keys up, so the next Press of the same key
        // counts as a new press rather than a held one.
        Engine.Frame();
    }

    [Fact]
    public void OnAPCTheDefaultPlaneFliesOnceTheMouseComesToTheCentre()
    {
        Game.New();
        Scenes.Hangar(3);
        FlightScene f = Scenes.Flight();
        // At 1.2 seconds the default plane (index 0) is already the steered one, even though
        // steering is still off.
        Engine.Run(1.2f);
        Assert.Same(f.planes[0], PlaneSteering.GetPlane());
        Assert.Equal("3", f.planesText.text);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.All(f.hud.GetComponentsInChildren<Collider>(true), c => Assert.False(c.enabled));
        // Two more seconds with the mouse away from the centre bring up the prompt, and steering
        // stays off.
        Engine.Run(2);
        Assert.Equal(Trl.Get("tMoveMouseToCenterToEnableSteering"), f.messageText.text);
        Assert.False(PlaneSteering.steeringEnabled);
        Input.mousePosition = Centre;
        // One frame with the mouse at the centre turns steering on, but the message is only hidden
        // a frame later.
        Engine.Frame();
        Assert.True(PlaneSteering.steeringEnabled);
        Engine.Frame();
        Assert.False(f.messageText.gameObject.activeSelf);

        // Moving plane 2 far along z makes the counter switch from the total "3" to the
        // "present/total" form.
        f.planes[2].transform.position = new Vector3(0, 300, 5000);
        Engine.Run(0.4f);
        Assert.Equal("2/3", f.planesText.text);
        // Pausing releases the cursor lock taken at the start.
        Press("p");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void OnMobileTiltSteersAfterTheAfterburnerAndTheJoystickAtOnce()
    {
        Game.New();
        // Set after Game.New, which clears it, and before the flight is built.
        Platform.mobile = true;
        FlightScene f = Fly(1);
        // With a single plane the counter's parent is hidden.
        Assert.False(f.planesText.transform.parent.gameObject.activeSelf);
        Assert.False(PlaneSteering.steeringEnabled);
        Assert.Equal(Trl.Get("tPressAccelerateToEnableSteering"), f.messageText.text);
        // On mobile the accelerate button, not the centred mouse, turns steering on.
        f.steering.Accelerate();
        Assert.True(PlaneSteering.steeringEnabled);
        // A y tilt of -0.2 gives pitch above 5 within half a second.
        Input.acceleration = new Vector3(0, -0.2f, 0);
        Engine.Run(0.5f);
        Assert.True(f.planes[0].pitch > 5);

        Game.New();
        Platform.mobile = true;
        // With the joystick setting saved, steering is on straight after Fly, with no accelerate
        // press.
        ObscuredPrefs.SetInt("Check_flyJoystick", 1);
        Fly(1);
        Assert.True(PlaneSteering.steeringEnabled);
    }

    [Fact]
    public void TheMouseSteersThePlaneInvertedByTheSettingWithTheLowHeightLimits()
    {
        Game.New();
        FlightScene f = Fly();
        PlaneBody plane = f.planes[0];
        // A mouse a quarter screen above centre gives pitch below -5, and turning on the invert
        // setting during the flight flips the sign to above 5.
        Input.mousePosition = Centre + new Vector3(0, Screen.height / 4, 0);
        Engine.Run(0.5f);
        Assert.True(plane.pitch < -5);
        ObscuredPrefs.SetInt("Check_flyInvertControls", 1);
        Engine.Run(1.2f);
        Assert.True(plane.pitch > 5);
        Assert.True(plane.minTrottle > 0 && plane.minTrottle < 1);

        // At height 30 the pitch is held near 0 and the minimum throttle follows 0.35 +
        // GetH()/200; e.g. if GetH gives 30, that is 0.35 + 0.15 = 0.5.
        plane.transform.position = new Vector3(0, 30, 0);
        plane.pitch = 0;
        Engine.Run(0.5f);
        Assert.InRange(plane.pitch, -1, 1);
        Assert.Equal(0.35f + plane.GetH() / 200f, plane.minTrottle, 3);
        // Placed at height 2, the plane is at 10 or above after a single frame.
        plane.transform.position = new Vector3(0, 2, 0);
        Engine.Frame();
        Assert.True(plane.transform.position.y >= 10);
    }

    [Fact]
    public void BombModeClimbsAndMissileViewBanksUntilItsOffButton()
    {
        Game.New();
        FlightScene f = Fly();
        PlaneBody plane = f.planes[0];
        // Starting at height 100, bomb mode has to lift the plane over 120 within one second.
        plane.transform.position = new Vector3(0, 100, 0);
        // The first b sets bomb mode in both PlaneSteering and Crosshair and hides the gun button,
        // and the second b shows it again.
        Press("b");
        Assert.True(PlaneSteering.bomb && Crosshair.bomb);
        Assert.False(f.gunButton.activeSelf);
        Engine.Run(1);
        Assert.True(plane.transform.position.y > 120);
        Press("b");
        Assert.True(f.gunButton.activeSelf);

        f.missileViewButton.SendMessage("Click");
        // The forward vector is taken after the click, so the drop in its x over the next second
        // shows the missile view turning the plane.
        Vector3 forward = plane.transform.forward;
        Engine.Run(1);
        Assert.True(PlaneCamera.IsMissileView());
        Assert.True(plane.transform.forward.x < forward.x - 0.1f);
        Assert.False(f.missileViewButton.activeSelf);
        // m leaves missile view, shows the view button again and keeps its off button hidden.
        Press("m");
        Assert.False(PlaneCamera.IsMissileView());
        Assert.True(f.missileViewButton.activeSelf && !f.steering.missileViewOffButton.activeSelf);
    }

    [Fact]
    public void AimLeadsTheEnemyPlaneNarrowsTheViewAndFiresWithAutoFire()
    {
        // A leftover target is set before Game.New, so the test also checks that starting the
        // flight clears it.
        PlaneSteering.aimTarget = new GameObject("Old").AddComponent<Hull>();
        Game.New();
        ObscuredPrefs.SetInt("Check_flyAutoFire", 1);
        FlightScene f = Fly();
        Assert.Null(PlaneSteering.aimTarget);
        Input.SetKey("mouse 1", true);
        Engine.Run(0.2f);
        Hull enemy = f.enemy.GetComponent<Hull>();
        Assert.Same(enemy, PlaneSteering.aimTarget);
        float dist = (f.enemy.transform.position - f.planes[0].transform.position).magnitude;
        // The aim leads the enemy by dist/1300 times its speed plus 7 along z; e.g. at distance
        // 1300 and speed 100 that is z + 107, rounded to whole units.
        Assert.Equal(f.enemy.transform.position.z + dist / 1300f * f.enemy.speed + 7, PlaneSteering.aimPos.z, 0);
        // The FOV narrows with distance as 22 - dist/80; e.g. at 800 it is 12.
        Assert.Equal(22 - dist / 80, PlaneCamera.targetFOV, 0);
        Assert.Equal("enemyPlaneAcquired", Radio.current);
        // With auto-fire on, holding aim alone heats the cannon.
        Assert.True(f.planes[0].cannon.GetTemperature() > 0);

        // With the enemy at 0 hp and only a ship 300, -100, 200 away, a fresh aim press finds no
        // target.
        f.enemy.GetComponent<Hull>().hp = 0;
        Hull ground = Scenes.Obj("Ship", null).AddComponent<Hull>();
        ground.transform.position = f.planes[0].transform.position + new Vector3(300, -100, 200);
        // Aim is released and then pressed anew, so the target is picked again rather than kept.
        Input.SetKey("mouse 1", false);
        Engine.Run(0.1f);
        Press("mouse 1");
        Assert.Null(PlaneSteering.aimTarget);
    }

    [Fact]
    public void WeaponsCountDownAndHideTheirCountsAtZero()
    {
        Game.New();
        FlightScene f = Fly();
        // Half a second of fire shows the heat gauge with progress above 0.
        Press("space", 0.5f);
        Assert.True(f.gunTemp.gameObject.activeSelf && f.gunTemp.material.GetFloat("_progress") > 0);
        // One r fires one rocket, leaving "3".
        Press("r");
        Assert.Equal("3", f.rocketText.text);
        // Two 20mm rounds are used up within one second of f, and the empty count is hidden.
        f.planes[0].GetComponent<Cannon20mm>().ammo = 2;
        Press("f", 1);
        Assert.False(f.cannon20mmText.gameObject.activeSelf);
        // In bomb mode space drops bombs; two separate presses use both bombs and hide the count.
        Press("b");
        Press("space");
        Press("space", 0.5f);
        Assert.False(f.bombText.gameObject.activeSelf);
        // With no bombs left, b neither turns bomb mode on nor leaves its button shown.
        Press("b");
        Assert.False(f.bombModeButton.activeSelf || PlaneSteering.bomb);
    }

    [Fact]
    public void DiveModeTurnsOnAbove40AndOffBelow35()
    {
        Game.New();
        FlightScene f = Fly();
        // The order matters: 38 starts off, 45 turns on, 38 stays on and 30 turns off, because
        // between 35 and 40 the last state is kept.
        foreach (var (pitch, dive) in new[] { (38f, false), (45f, true), (38f, true), (30f, false) })
        {
            f.planes[0].pitch = pitch;
            Engine.Frame();
            Assert.Equal(dive, PlaneSteering.diveMode);
        }
    }

    [Fact]
    public void TorpedoesAreRefusedAbove50WhereTheirCountTurnsRed()
    {
        Game.New();
        FlightScene f = Fly();
        // n selects plane 1, which at its start is too high; its torpedo count has green 0.6, the
        // red tint.
        Press("n");
        Assert.Same(f.planes[1], PlaneSteering.GetPlane());
        Assert.Equal(0.6f, f.torpedoText.color.g);
        // A refused drop keeps the one torpedo and shows the too-high message.
        Press("t");
        Assert.Equal(Trl.Get("tTooHighToDropTorpedo"), f.messageText.text);
        Assert.Equal(1, f.planes[1].GetComponent<TorpedoBay>().torpedos);
        // The plane is moved to height 40 while another is selected and then reselected, which
        // raises the count's green to 1.
        Press("n");
        f.planes[1].transform.position = new Vector3(80, 40, 0);
        Press("n");
        Assert.Equal(1f, f.torpedoText.color.g);
        // At height 40 the torpedo drops, and the emptied count is hidden.
        Press("t");
        Assert.Equal(0, f.planes[1].GetComponent<TorpedoBay>().torpedos);
        Assert.False(f.torpedoText.gameObject.activeSelf);
    }

    [Fact]
    public void TheSquadronFliesFromTheHangarWithItsHPAndTheChosenPlaneFirst()
    {
        Game.New();
        // Plane 1 is made default with hp 85 and plane 2 gets 55, and the flight keeps the
        // hangar's order and hp while steering plane 1 first.
        PlayerPlane[] hangar = Scenes.Hangar(4);
        hangar[1].hp = 85;
        hangar[2].hp = 55;
        hangar[0].isDefaultPlane = false;
        hangar[1].isDefaultPlane = true;
        FlightScene f = Scenes.Flight();
        Engine.Run(1.2f);
        Assert.Equal(new[] { 100f, 85f, 55f, 100f }, f.planes.Select(p => p.GetComponent<Hull>().hp));
        Assert.Equal(hangar, f.planes.Select(p => p.GetPlayerPlane()));
        Assert.Equal("4", f.planesText.text);
        Assert.Same(f.planes[1], PlaneSteering.GetPlane());
        // The hangar's flightPlane object for the chosen plane is inactive during the flight.
        Assert.False(hangar[1].flightPlane.activeSelf);
    }

    [Fact]
    public void APlaneFliesTheWayItWasPlaced()
    {
        Game.New();
        PlayerPlane[] hangar = Scenes.Hangar(2);
        // Euler(-20, 90, 0) is pitch -20 heading along +x; from its start at (80, 300, 0) the
        // plane moves over 40 in x and none in z.
        hangar[1].flightPlane.transform.rotation = Quaternion.Euler(-20, 90, 0);
        FlightScene f = Scenes.Flight();
        Engine.Frame();
        Assert.Equal(-20, f.planes[1].GetPitch(), 0);
        Engine.Run(1);
        Vector3 moved = f.planes[1].transform.position - new Vector3(80, 300, 0);
        Assert.True(moved.x > 40);
        Assert.Equal(0, moved.z, 1);
    }

    [Fact]
    public void AnOverheatedGunStopsFiringUntilItHasCooled()
    {
        Game.New();
        FlightScene f = Fly();
        // The second argument of Frame and Run is a 1/30 s step; fire is held until the
        // temperature reaches 1.
        Input.SetKey("space", true);
        while (f.planes[0].cannon.GetTemperature() < 1) Engine.Frame(1 / 30f);
        // One more second with the key held leaves the temperature near 0.7, so the gun cools
        // instead of firing, and 2.5 seconds more still leave it above 0.04.
        Engine.Run(1, 1 / 30f);
        Assert.Equal(0.7f, f.planes[0].cannon.GetTemperature(), 1);
        Engine.Run(2.5f, 1 / 30f);
        Assert.True(f.planes[0].cannon.GetTemperature() > 0.04f);
    }

    [Fact]
    public void ABombIsDroppedOnceAPress()
    {
        Game.New();
        FlightScene f = Fly();
        Press("b");
        // Holding space for 0.2 s drops one bomb of the two, leaving "1".
        Press("space", 0.2f);
        Assert.Equal("1", f.bombText.text);
    }

    [Fact]
    public void TheAfterburnerBoostsUntilItsGaugeFillsAndThenDrains()
    {
        Game.New();
        FlightScene f = Fly();
        // Shift gives throttle 1.6 and an FOV of 80 within half a second, and the throttle falls
        // below 1.6 a second later.
        Input.SetKey("left shift", true);
        Engine.Run(0.5f);
        Assert.Equal(1.6f, f.planes[0].trottle);
        Assert.Equal(80, PlaneCamera.targetFOV);
        Engine.Run(1);
        Assert.True(f.planes[0].trottle < 1.6f);
        Input.SetKey("left shift", false);
        Engine.Run(1);
        // One second after release the afterburner gauge's _progress is near 0.7.
        Assert.Equal(1 - 0.3f, f.accTemp.material.GetFloat("_progress"), 1);
    }

    [Fact]
    public void PauseTogglesAndLosingFocusPausesUntilItComesBack()
    {
        Game.New();
        Fly();
        Press("p");
        Assert.Equal(0, Time.timeScale);
        // A focus loss and return while paused keeps the pause; unpaused, losing focus pauses and
        // regaining it resumes.
        Engine.Focus(false);
        Engine.Focus(true);
        Assert.Equal(0, Time.timeScale);
        Press("p");
        Engine.Focus(false);
        Assert.Equal(0, Time.timeScale);
        Engine.Focus(true);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NextPlaneSkipsTheLostAndWrapsRound()
    {
        Game.New();
        FlightScene f = Fly(3);
        // Plane 1 at 0 hp is skipped, and after plane 2 the next is plane 0 again.
        f.planes[1].GetComponent<Hull>().hp = 0;
        Press("n");
        Assert.Same(f.planes[2], PlaneSteering.GetPlane());
        Press("n");
        Assert.Same(f.planes[0], PlaneSteering.GetPlane());
    }

    [Fact]
    public void LosingThePlaneEndsTheMissionKeepingTheHPOfBadlyDamagedPlanesOnly()
    {
        Game.New();
        // The persistent managers are needed so the failed mission can load the Base scene.
        Scenes.Persistent();
        FlightScene f = Fly(3);
        f.planes[1].GetComponent<Hull>().hp = 80;
        f.planes[2].GetComponent<Hull>().hp = 70;
        // Losing the flown plane fails the mission; Player.planes then hold 0, 100 for the plane
        // left at 80 and 70 for the one at 70, so only hp below a level between 70 and 80 is kept.
        f.planes[0].GetComponent<Hull>().hp = 0;
        Engine.Run(1.5f);
        Assert.Equal("missionFailedDestroyed", Radio.current);
        Assert.Equal(Trl.Get("tMissionFailed"), f.messageText.text);
        Engine.Run(3);
        Assert.Equal("Base", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(new[] { 0f, 100f, 70f }, Player.planes.Select(p => p.hp));
        // A failed mission gives no experience but still counts as finished and allows a rewarded
        // video.
        Assert.Equal(0, Player.exp);
        Assert.Equal(1, Player.finishedMissions);
        Assert.True(AdsManager.CanShowRewardedVideo(eRewardPlacement.randomGold, eRewardShowDelayType.menu));
        BaseScene b = Scenes.Base();
        Engine.Run(4);
        Assert.Equal(Trl.Get("t_MechanicPlanesDamaged"), Game.Unwrapped(b.messageBox.tm));

        Game.New();
        f = Fly(2);
        // Here the flown plane's object is destroyed outright, and with the other plane undamaged
        // the player gets expForNotDamagedPlanes.
        Object.Destroy(f.planes[0].gameObject);
        Engine.Run(5);
        Assert.Equal(Player.expForNotDamagedPlanes, Player.exp);
    }

    static void Empty(PlaneBody p)
    {
        // The chained assignment sets all four stores to 0 in one statement.
        p.GetComponent<Cannon20mm>().ammo = p.GetComponent<RocketBay>().rockets = p.GetComponent<BombBay>().bombs = p.GetComponent<TorpedoBay>().torpedos = 0;
    }

    [Fact]
    public void TheOutOfAmmoMessageComesAtMostEvery30SecondsAndAgainAfterAReload()
    {
        Game.New();
        FlightScene f = Fly(3);
        // Plane 1 starts with two 40-second reloads and empty stores; after 27 s there is no
        // message, and 1.5 s later the out-of-ammo message shows.
        AIPilot reloading = f.planes[1].aiPilot;
        reloading.reloadSeconds = 40;
        reloading.reloads = 2;
        Empty(f.planes[1]);
        Engine.Run(27, 0.1f);
        Assert.False(Message.IsVisible());
        Engine.Run(1.5f);
        Assert.Equal(Trl.Get("tMsgPlaneOutOfAmmo"), f.messageText.text);
        Message.Hide();
        // By about 40 s one reload has been used and restored 2 bombs, without a new message.
        Engine.Run(12, 0.1f);
        Assert.Equal(1, reloading.reloads);
        Assert.Equal(2, f.planes[1].GetComponent<BombBay>().bombs);
        Assert.False(Message.IsVisible());
        // After emptying again, no message comes within 15 s, but it does within 20.
        Empty(f.planes[1]);
        Engine.Run(15, 0.1f);
        Assert.False(Message.IsVisible());
        Engine.Run(5, 0.1f);
        Assert.True(Message.IsVisible());
    }
}
