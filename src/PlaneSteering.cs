/*
 * Turns player input into flight control for the currently piloted plane and keeps the in-game HUD
 * matched to that plane's weapons. Start launches two polling coroutines, one counting squad
 * planes and one watching for the piloted plane's loss, then decides how steering gets switched on
 * for the platform. Each LateUpdate handles menu and pause inputs, updates the heat and damage
 * gauges, and builds a joystick vector from a controller, the on-screen joystick or device tilt.
 * It then fires weapons and blends in the aim-assist vector from Aim before applying low-altitude
 * guards and passing the result to the plane. Much of the state is static (instance, planes,
 * aimPos, bomb, diveMode, steeringEnabled), so other components read it without a reference.
 * SetPlane swaps the piloted plane and caches its weapon components, while NextPlane cycles
 * through the static planes array that AddPlane fills.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class PlaneSteering : MonoBehaviour
{
    public GameObject ingameUI;
    public TextMesh cannon20mmText;
    public TextMesh rocketText;
    public TextMesh bombText;
    public TextMesh planesText;
    public TextMesh torpedoText;
    public GameObject bombModeButton;
    public GameObject gunButton;
    public GameObject aimButton;
    public GameObject accelerateButton1;
    public GameObject accelerateButton2;
    public GameObject lookBackButton;
    public GameObject missileViewButton;
    public GameObject missileViewOffButton;
    public GameObject planesListButton;
    public GameObject menuButton;
    /// <summary>
    /// Enabled or disabled together by UpdateEnabledInGameColliders; they are switched off on
    /// desktop when the mouse drives steering.
    /// </summary>
    public Collider[] inGameButtonsColliders;
    public Renderer gunTemp;
    public Renderer accTemp;
    public Renderer planeHP;
    public PlaneBody plane;
    Hull hull;
    Cannon20mm cannon20mm;
    /// <summary>
    /// Static so the static UpdateAmmoTexts and outside readers can reach it; SetPlane replaces it
    /// on every plane switch.
    /// </summary>
    public static BombBay bombBay;
    TorpedoBay torpedoBay;
    RocketBay rocketBay;
    public GameObject[] hideInBombMode;
    public GameObject[] showInBombMode;
    /// <summary>
    /// Entered only above 40 pitch and left only below 35 (see CheckDiveMode), so the 5-degree gap
    /// keeps it from toggling every frame near one threshold.
    /// </summary>
    public static bool diveMode = false;

    public float accSensitivity = 3.0f;

    /// <summary>
    /// A y of -100 marks "no aim point"; code elsewhere tests aimPos.y against 0. The weapon
    /// methods pass this value as their target.
    /// </summary>
    public static Vector3 aimPos = new Vector3(0, -100, 0);
    public static bool bomb = false;
    public static bool hideRadar = false;
    public static bool steeringEnabled = false;

    /// <summary>
    /// Aim sets this to 2 and LateUpdate decrements it once per frame, so the lock survives only
    /// while Aim keeps being called. A new target is picked only when Aim runs with this at 0,
    /// which is the first frame of a press.
    /// </summary>
    int aimMode = 0;
    public static Hull aimTarget;
    PlaneBody aimTargetPlane;
    /// <summary>
    /// Blend weight from 0 to 1 between the player's joystick and aimJoystick. Aim raises it by 3
    /// per second and LateUpdate lowers it by 1 per second.
    /// </summary>
    public float aimMul = 0.0f;
    Hull lastAimTarget;
    Vector2 aimJoystick;
    Vector2 joystick;
    bool accelerateFlag = false;
    /// <summary>
    /// Afterburner heat from 0 to 1. For overdrive 1 it fills in about one second of Accelerate and
    /// cools in about 3.3 seconds.
    /// </summary>
    public float accTime = 0;
    public float gunTime = 0;
    /// <summary>
    /// Cosine threshold, about 16 degrees. If the target lies outside this cone, aimPos is hidden
    /// but steering assist still applies.
    /// </summary>
    public float aimArea = 0.96f;

    /// <summary>
    /// Eased toward the player's vertical input while in bomb mode, at a rate of 5 per second.
    /// </summary>
    public static float bombViewY = 0;
    public static PlaneSteering instance;
    /// <summary>
    /// Stays 0 until the screen fade-in ends, then holds that time. It delays mouse-center
    /// activation by one second and limits the on-screen joystick's controller check to 30 seconds.
    /// </summary>
    protected float startTime = 0;
    /// <summary>
    /// Latched on the first non-zero controller fly vector. From then on the controller wins over
    /// the on-screen joystick and tilt.
    /// </summary>
    protected bool inputFromController = false;
    protected bool waitForAccelerateToActivateSteering = false;
    protected bool waitForMouseInScreenCenterToActivateSteering = false;
    /// <summary>
    /// The menu input clicks only if the button was already visible on the previous frame, so a
    /// press on the frame it appears does nothing.
    /// </summary>
    protected bool menuButtonVisibleInPrevUpdate = false;

    /// <summary>
    /// -1 means no time scale is saved.
    /// </summary>
    float timeScaleBeforeLostFocus = -1.0f;
    protected bool inGameButtonsCollidersEnabled = false;

    /// <summary>
    /// These three fields limit the out-of-ammo hint: checked at most once per second, shown at
    /// most every 30 seconds, and not again until OnFlyReload.
    /// </summary>
    protected float lastOutOfAmmoCheckTime = 0;
    protected float lastOutOfAmmoMsgTime = 0;
    protected bool displayedOutOfAmmoMsg = false;

    /// <summary>
    /// Statics outlive the scene, so they are reset here. Clearing planes makes AddPlane build a
    /// fresh array for this mission.
    /// </summary>
    public void Awake()
    {
        instance = this;
        planes = null;
        steeringEnabled = false;

        if (!Platform.mobile || Platform.editor || MUI_data.Get(eCheck.flyJoystick)) //enable controller on pc and on mobile with on-screen joystick
        {
            ControllerInput.SetEnabled(true);
        }
        else
        {
            ControllerInput.SetEnabled(false);
        }

        if (!Platform.mobile)
        {
            //remove back button component on menu button on PC
            MUI_backButton bb = menuButton.GetComponent<MUI_backButton>();
            if (bb != null)
                Destroy(bb);
        }
    }

    /// <summary>
    /// Releases the cursor lock on desktop builds so the cursor works after flight ends.
    /// </summary>
    private void OnDestroy()
    {
        if (!Platform.mobile && !Platform.editor)
        {
            if (Cursor.lockState != CursorLockMode.None)
            {
                Cursor.lockState = CursorLockMode.None;
            }
        }
    }

    /// <summary>
    /// Runs as a coroutine. CountPlanes and CheckDeadPlane each wait over a second before first
    /// reading planes and plane, which gives AddPlane and SetPlane time to run.
    /// </summary>
    public IEnumerator Start()
    {
        StartCoroutine(CountPlanes());
        PauseManager.SetTimeScale(1.0f);

        ClearAimTarget();
        StartCoroutine(CheckDeadPlane());

        UpdateEnabledInGameColliders();

        // Mouse lock and the steering-activation mode are chosen one second after start.
        yield return new WaitForSeconds(1.0f);
        UpdateLockedMouse();

        if (!Platform.mobile || Platform.editor)
        {
            //Platform.PC, steering off until user moves mouse to view center, controllers get steering on on start
            if (ControllerInput.HaveAttachedMouseWithMappedFlySteering())
            {
                Message.Show(Trl.Get("tMoveMouseToCenterToEnableSteering")); //tMoveMouseToCenterToEnableSteering
                waitForMouseInScreenCenterToActivateSteering = true;
            }
            else
            {
                steeringEnabled = true;
            }
        }
        else
        {
            if (MUI_data.Get(eCheck.flyJoystick))
            {
                steeringEnabled = true;
            }
            else
            {
                //Platform.mobile, steering off until user starts accelerating
                Message.Show(Trl.Get("tPressAccelerateToEnableSteering")); //Press "Afterburner" button to enable steering
                waitForAccelerateToActivateSteering = true;
            }
        }

        // Ammo texts are refreshed about 2.1 seconds after start.
        yield return new WaitForSeconds(1.1f);
        UpdateAmmoTexts();
    }

    /// <summary>
    /// Locks the cursor only in Windows or Linux standalone builds outside the editor, and only
    /// while mouse-mapped steering exists and the game is not paused. LateUpdate calls this
    /// whenever timeScale changes.
    /// </summary>
    public void UpdateLockedMouse()
    {
        if (Platform.winStandalone || Platform.linuxStandalone)
        {
            if (!Platform.editor)
            {
                if (ControllerInput.HaveAttachedMouseWithMappedFlySteering() && Time.timeScale != 0)
                {
                    Cursor.lockState = CursorLockMode.Locked;
                }
                else
                {
                    Cursor.lockState = CursorLockMode.None;
                }
            }
        }
    }

    public void AfterControlsSetupClosed()
    {
        UpdateLockedMouse();
        UpdateEnabledInGameColliders();
    }


    /// <summary>
    /// On focus loss, saves the time scale and pauses. On regain, restores the saved scale only if
    /// one was saved, then sets the field back to -1 so a second focus-true event cannot restore an
    /// old value.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            if (timeScaleBeforeLostFocus >= 0)
            {
                PauseManager.SetTimeScale(timeScaleBeforeLostFocus);
                timeScaleBeforeLostFocus = -1.0f;
            }
        }
        else
        {
            timeScaleBeforeLostFocus = Time.timeScale;
            PauseManager.SetTimeScale(0.0f);
        }

        if (hasFocus)
        {
            UpdateLockedMouse();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            UpdateLockedMouse();
        }
    }


    /// <summary>
    /// Static accessors that return null (or Vector3.zero for Pos) when there is no instance or no
    /// plane.
    /// </summary>
    public static PlaneBody GetPlane()
    {
        if (instance == null)
            return null;

        return instance.plane;
    }

    public static Hull GetHull()
    {
        if (instance == null)
            return null;

        return instance.hull;
    }

    public static Vector3 Pos()
    {
        if (instance == null || instance.plane == null)
            return Vector3.zero;

        return instance.plane.transform.position;
    }


    /// <summary>
    /// Does nothing if p or the instance is null. Otherwise it caches the new plane's weapon
    /// components, retargets the camera, leaves bomb and dive mode, and resets afterburner heat so
    /// it does not carry over from the old plane. It then refreshes the HUD and asks the plane for
    /// close LOD.
    /// </summary>
    public static void SetPlane(PlaneBody p)
    {
        PlaneSteering s = instance;
        if (p == null || s == null)
            return;

        s.plane = p;
        s.hull = Hull.Get(p.transform);
        bombBay = p.GetComponent<BombBay>();
        s.rocketBay = p.GetComponent<RocketBay>();
        s.torpedoBay = p.GetComponent<TorpedoBay>();
        s.cannon20mm = p.GetComponent<Cannon20mm>();

        PlaneCamera.SetTarget(p.rollNode.transform, p.zoom);
        s.SetBombMode(false);

        s.accTime = 0;
        s.gunTemp.gameObject.SetActive(false);

        UpdateAmmoTexts();
        s.DiveModeOff();
        p.gameObject.SendMessage("SetCloseLOD");
    }

    void DiveModeOn()
    {
        diveMode = true;
        Crosshair.Setup(plane, bomb, diveMode);
    }

    void DiveModeOff()
    {
        diveMode = false;
        Crosshair.Setup(plane, bomb, diveMode);
    }

    /// <summary>
    /// Called at the end of LateUpdate. Leaving dive mode is checked first; entering is skipped
    /// while aiming or in bomb mode. Entry needs a dive-bomber bay with bombs left and pitch above
    /// 40.
    /// </summary>
    void CheckDiveMode()
    {
        if (bombBay == null)
        {
            if (diveMode)
            {
                DiveModeOff();
            }
            return;
        }

        if (diveMode)
        {
            if (plane.pitch < 35)
                DiveModeOff();
        }

        if (aimMode > 0)
            return;
        if (bomb)
            return;


        if (!diveMode && bombBay != null && bombBay.bombs > 0 && bombBay.diveBomber)
        {
            if (plane.pitch > 40)
                DiveModeOn();
        }
    }

    /// <summary>
    /// Each weapon's counter is shown only when the weapon exists and still has ammo. The bomb-mode
    /// button follows the bomb counter, and the gun button follows the plane's HasCannon.
    /// </summary>
    public static void UpdateAmmoTexts()
    {
        PlaneSteering s = instance;
        if (s == null || s.plane == null) return;

        if (s.cannon20mm == null || !s.cannon20mm.HasAmmo())
        {
            s.cannon20mmText.gameObject.SetActive(false);
        }
        else
        {
            s.cannon20mmText.gameObject.SetActive(true);
            s.cannon20mmText.text = "" + s.cannon20mm.ammo;
        }

        if (s.rocketBay == null || !s.rocketBay.HasRocket())
        {
            s.rocketText.gameObject.SetActive(false);
        }
        else
        {
            s.rocketText.gameObject.SetActive(true);
            s.rocketText.text = "" + s.rocketBay.rockets;
        }

        s.tooHigh = s.plane.transform.position.y < 50;

        if (s.torpedoBay == null || !s.torpedoBay.HasTorpedo())
        {
            s.torpedoText.gameObject.SetActive(false);
        }
        else
        {
            s.torpedoText.gameObject.SetActive(true);
            s.torpedoText.text = "" + s.torpedoBay.torpedos;
        }

        if (bombBay == null || !bombBay.HasBombs())
        {
            s.bombText.gameObject.SetActive(false);
            s.bombModeButton.SetActive(false);
        }
        else
        {
            s.bombText.gameObject.SetActive(true);
            s.bombText.text = "" + bombBay.bombs;
            s.bombModeButton.SetActive(true);
        }

        s.gunButton.SetActive(s.plane.HasCannon());
    }

    /// <summary>
    /// Sets jMul to -1 so that this frame's horizontal input is mirrored while the camera faces
    /// backwards. LateUpdate resets it to 1 after applying it. Ignored in bomb mode.
    /// </summary>
    public void LookBack()
    {
        if (bomb)
            return;

        PlaneCamera.LookBack();
        jMul = -1;
    }

    /// <summary>
    /// True only while Aim has run within the last couple of frames and holds a target.
    /// </summary>
    public static bool IsAiming()
    {
        return instance.aimMode > 0 && aimTarget != null;
    }

    /// <summary>
    /// Aim assist, meant to be called every frame the aim input is held. It computes aimPos, sets a
    /// camera FOV floor and fills aimJoystick, which LateUpdate blends in. It does nothing with no
    /// plane or with aim help turned off; in bomb mode it only narrows the FOV.
    /// </summary>
    public void Aim()
    {
        if (plane == null)
        {
            return;
        }
        
        if (MUI_data.Get(eCheck.flyNoAimHelp))
        {
            return;
        }

        if (bomb)
        {
            PlaneCamera.SetFOVMin(20);
            return;
        }

        hideRadar = true;

        if (aimMode == 0)
        {
            // The target is picked only on the first frame of a hold, then stays locked. A radio
            // call plays only when the target differs from the previous one.
            aimTarget = HullManager.GetEnemyNearScreenCenter(660f);

            if (aimTarget != null)
                aimTargetPlane = aimTarget.GetComponent<PlaneBody>();
            else
                aimTargetPlane = null;

            if (aimTarget != lastAimTarget)
            {
                aimMul = 0.0f;
                if (aimTargetPlane != null)
                    Radio.MessageIfFree(eRadio.enemyPlaneAcquired);
                else if (aimTarget != null)
                    Radio.MessageIfFree(eRadio.targetAcquired);
            }
            lastAimTarget = aimTarget;
        }

        aimMode = 2;
        Vector3 v;

        if (aimTarget == null)
        {
            aimJoystick = Vector2.zero;
            aimPos.y = -100;
            return;
        }
        v = aimTarget.transform.position - plane.transform.position;

        float dist = v.magnitude;
        aimPos = aimTarget.transform.position;
        if (aimTargetPlane != null)
        {
            // Lead for air targets: delay = dist/1300, and aimPos is pushed along the target's
            // heading by delay*speed + 7. Example: dist 650 and speed 100 give delay 0.5 and a
            // lead of 57. The FOV floor is max(15, 22 - 650/80) = 15.
            float delay = dist / 1300f;
            aimPos += aimTarget.transform.forward * (delay * aimTargetPlane.speed + 7);
            v = (aimPos - plane.transform.position).normalized;
            PlaneCamera.SetFOVMin(Mathf.Max(15, 22 - dist / 80));
        }
        else
        {
            // Ground targets: no lead, just normalize the direction and raise the aim point by
            // 2.5.
            v /= dist;
            aimPos.y += 2.5f;
            PlaneCamera.SetFOVMin(20);
        }

        // angle is the cosine between the aim direction and the nose. Below 0.8 (about 37 degrees)
        // a ground target is dropped; air targets stay.
        float angle = Vector3.Dot(v, plane.transform.forward);
        if (angle < 0.8f && aimTargetPlane == null)
        {
            aimTarget = null;
            aimPos.y = -100f;
            return;
        }

        if (angle < aimArea)
        {
            aimPos.y = -100;
        }


        // Auto fire is used within about 37 degrees when that option is on.
        if (angle > 0.8 && MUI_data.Get(eCheck.flyAutoFire))
        {
            ShootGun();
        }

        // Horizontal input is the negative sideways component. If the target is behind (cosine
        // below 0), this becomes full deflection so the plane turns hard instead of gently.
        aimJoystick.x = -Vector3.Dot(v, plane.transform.right);
        if (angle < 0.0f)
            aimJoystick.x = Mathf.Sign(aimJoystick.x);

        aimJoystick.y = -Vector3.Dot(v, plane.transform.up);
        // Throttle drops to 0.55 when the target is far off to the side.
        if (Mathf.Abs(aimJoystick.x) > 0.7f)
            Brake();

        // Horizontal gain of 5, clamped: a sideways component of 0.1 becomes 0.5.
        aimJoystick.x = Mathf.Clamp(aimJoystick.x * 5, -1, 1);
        // Net of LateUpdate's decay, aimMul rises by 2 per second while held, so from 0 it reaches
        // full assist in 0.5 seconds.
        aimMul = Mathf.Min(1.0f, aimMul + Time.deltaTime * 3);

    }

    public void ClearAimTarget()
    {
        aimTarget = null;
        aimPos.y = -100;
    }

    /// <summary>
    /// Accelerate can be reached from a button and from LateUpdate in the same frame; this guard
    /// applies it only once per frame.
    /// </summary>
    float lastAccTime = 0;
    public void Accelerate()
    {
        if (Time.time == lastAccTime)
            return;
        lastAccTime = Time.time;
        // On mobile without the on-screen joystick, the first afterburner press is what enables
        // steering.
        if (!steeringEnabled && waitForAccelerateToActivateSteering)
        {
            steeringEnabled = true;
            waitForAccelerateToActivateSteering = false;
            Message.Hide();
        }
        // Thrust and the wide FOV apply only while heat is below 0.95; heat keeps building up to a
        // cap of 1.
        if (accTime < 0.95f)
        {
            plane.SetTrottle(1.6f);
            if (!bomb && aimMode < 1)
                PlaneCamera.SetFOV(80);
            // Tells LateUpdate to skip BrakeBomb and the minimum-throttle limits this frame;
            // LateUpdate clears it.
            accelerateFlag = true;
        }

        accTime += Time.deltaTime / plane.overdrive;
        if (accTime > 1.0f)
            accTime = 1.0f;
    }

    void Brake()
    {
        plane.SetTrottle(0.55f);
    }

    void BrakeBomb()
    {
        plane.SetTrottle(0.7f);
        plane.SlowTurn(0.7f);
    }

    /// <summary>
    /// First check after 3.771 seconds, then every 1.13 seconds. On loss it leaves bomb mode, plays
    /// the failure radio call, prepares game over and ends the game 1.5 seconds later.
    /// </summary>
    public IEnumerator CheckDeadPlane()
    {
        yield return new WaitForSeconds(3.771f);

        while (true)
        {
            if (plane == null || !plane.IsAlive())
            {
                if (bomb)
                {
                    SetBombMode(false);
                }

                Radio.Stop();
                Radio.Message(eRadio.missionFailedDestroyed);
                Mission.PrepareGameOver();

                yield return new WaitForSeconds(1.5f);
                Mission.GameOver();
            }
            yield return new WaitForSeconds(1.13f);
        }
    }

    /// <summary>
    /// Toggles bomb mode only while bombs remain. Otherwise it forces gun mode and hides the
    /// bomb-mode button.
    /// </summary>
    public void SwitchGunBomb()
    {
        if (bombBay == null)
            return;

        if (!bombBay.HasBombs())
        {
            bomb = false;
        }
        else
        {
            bomb = !bomb;
        }

        if (!bomb && !bombBay.HasBombs())
            bombModeButton.SetActive(false);

        SetBombMode(bomb);
    }

    public void BombModeOff()
    {
        SetBombMode(false);
    }


    /// <summary>
    /// Dive mode is cleared before Crosshair.Setup so the crosshair matches the new mode. Null
    /// entries in either list are skipped. Leaving bomb mode refreshes the HUD counters that it
    /// hid.
    /// </summary>
    void SetBombMode(bool b)
    {
        if (b)
            DiveModeOff();

        bomb = b;
        Crosshair.Setup(plane, bomb, diveMode);
        PlaneCamera.SetBomb(bomb);
        foreach (GameObject o in hideInBombMode)
        {
            if (o)
                o.SetActive(!bomb);
        }

        foreach (GameObject o in showInBombMode)
        {
            if (o)
                o.SetActive(bomb);
        }

        if (!bomb)
        {
            UpdateAmmoTexts();
        }
    }

    /// <summary>
    /// The camera shakes only if the plane has a cannon. The shot goes toward aimPos, whose y of
    /// -100 means there is no aim point.
    /// </summary>
    public void ShootGun()
    {
        if (plane != null && plane.cannon != null)
            PlaneCamera.Shake(3);

        hideRadar = true;
        if (plane != null && plane.Shoot(aimPos))
        {
            ControllerInput.OnPlaneShoot();
        }
    }

    /// <summary>
    /// The bomb counter is updated after the drop and hidden once the bay is empty; the bomb-mode
    /// button is also hidden when outside bomb mode.
    /// </summary>
    public void DropBomb()
    {
        if (bombBay == null)
            return;

        if (bombBay.DropBomb(diveMode))
        {
            ControllerInput.OnPlaneDropBomb();
        }

        if (!bombBay.HasBombs())
        {
            bombText.gameObject.SetActive(false);
        }

        if (!bomb && !bombBay.HasBombs())
            bombModeButton.SetActive(false);

        bombText.text = "" + bombBay.bombs;
    }

    public void LaunchRocket()
    {
        if (rocketBay != null)
        {
            if (rocketBay.LaunchRocket(aimPos))
            {
                ControllerInput.OnPlaneLaunchRocket();
            }
            rocketText.text = "" + rocketBay.rockets;
            if (!rocketBay.HasRocket())
            {
                rocketText.gameObject.SetActive(false);
            }
        }
    }

    public void Shoot20mm()
    {
        if (cannon20mm != null)
        {
            if (cannon20mm.Shoot(aimPos))
            {
                ControllerInput.OnPlaneShoot20mm();
            }
            cannon20mmText.text = "" + cannon20mm.ammo;
            if (!cannon20mm.HasAmmo())
            {
                cannon20mmText.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Refused while tooHigh, with a two-second message.
    /// </summary>
    public void DropTorpedo()
    {
        if (tooHigh)
        {
            Message.Show(Trl.Get("tTooHighToDropTorpedo"), 2);
            return;
        }

        if (torpedoBay != null)
        {
            if (torpedoBay.DropTorpedo())
            {
                ControllerInput.OnPlaneDropTorpedo();
            }
            torpedoText.text = "" + torpedoBay.torpedos;
            if (!torpedoBay.HasTorpedo())
            {
                torpedoText.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Flips tooHigh at a height of 50 and recolors the torpedo counter: reddish when too high,
    /// white when low enough. It runs each LateUpdate, even while paused.
    /// </summary>
    void CheckTorpedoes()
    {
        if (torpedoBay == null || !torpedoBay.HasTorpedo())
            return;

        if (tooHigh && plane.transform.position.y < 50)
        {
            tooHigh = false;
            torpedoText.text = "" + torpedoBay.torpedos;
            torpedoText.color = new Color(1.0f, 1.0f, 1.0f, 0.6f);
        }
        else if (!tooHigh && plane.transform.position.y > 50)
        {
            tooHigh = true;
            torpedoText.color = new Color(1.0f, 0.6f, 0.5f, 0.6f);
        }
    }

    bool tooHigh = false;

    int jMul = 1;

    float lastTimeScale = 1.0f;

    /// <summary>
    /// Per-frame driver. Menu, pause and view inputs are handled first; the rest runs only while
    /// unpaused and the plane is alive. Steering input is built, weapons fired, and aim assist and
    /// the altitude guards applied before the single SetJoystickPlayer call. Aim state and dive
    /// mode are updated last.
    /// </summary>
    public void LateUpdate()
    {
        // startTime is set on the first frame after the fade-in ends.
        if (startTime == 0 && !Fade.IsFadingIn())
        {
            startTime = Time.time;
        }

        if (lastTimeScale != Time.timeScale)
        {
            lastTimeScale = Time.timeScale;
            UpdateLockedMouse();
        }

        CheckTorpedoes();
        CheckOutOfBombsMsg();

        hideRadar = false;

        bool uiHidden = TestingHelper.instance != null && TestingHelper.instance.IsUIHidden();

        // While paused with no overlay UI visible, the plane's positive pitch is set to 0.
        if (Time.timeScale < 0.1f && plane && plane.pitch > 0 && !HiddenUIWindow.IsVisible() && !ingameUI.activeInHierarchy && !uiHidden)
        {
            plane.pitch = 0;
        }

        // Pause and next-plane inputs work only while the in-game UI is visible or hidden by the
        // testing helper.
        if (ingameUI.activeInHierarchy || uiHidden)
        {
            if (ControllerInput.GetPause())
            {
                PauseManager.SetTimeScale(Time.timeScale > 0 ? 0 : 1);
            }
        }

        if (ingameUI.activeInHierarchy || uiHidden)
        {
            if (ControllerInput.GetNextPlane())
            {
                NextPlane(true);
            }
        }

        // Missile view is toggled by clicking whichever of its two buttons is visible, so the
        // buttons' own handlers own that state.
        if (missileViewButton.activeInHierarchy && ControllerInput.GetMissileView())
        {
            missileViewButton.SendMessage("Click");
        }
        else if (missileViewOffButton.activeInHierarchy && ControllerInput.GetMissileView())
        {
            missileViewOffButton.SendMessage("Click");
        }

        if (planesListButton.activeInHierarchy && ControllerInput.GetPlanesList())
        {
            planesListButton.SendMessage("Click");
        }

        if (menuButton.activeInHierarchy && menuButtonVisibleInPrevUpdate && ControllerInput.GetMenu())
        {
            menuButton.SendMessage("Click");
        }
        menuButtonVisibleInPrevUpdate = menuButton.activeInHierarchy;

        // Nothing below runs while timeScale is under 1 or the plane is dead.
        if (plane == null || Time.timeScale < 1)
            return;

        if (!plane.IsAlive())
            return;

        if (hull != null)
        {
            planeHP.material.SetFloat("_progress", hull.GetDamage());
        }

        // The afterburner gauge cools by 0.3/overdrive per second and is hidden at 0.
        if (accTime > 0)
        {
            accTemp.material.SetFloat("_progress", accTime);
            accTime -= Time.deltaTime * (0.3f / plane.overdrive);
            accTemp.gameObject.SetActive(true);
        }
        else
        {
            accTemp.gameObject.SetActive(false);
        }

        if (plane.cannon != null)
        {
            float temp = plane.cannon.GetTemperature();
            gunTemp.material.SetFloat("_progress", temp);
            gunTemp.gameObject.SetActive(temp > 0);
        }

        Vector3 v = Vector3.zero;
        // In bomb mode the camera switches to the bomb view, the plane brakes unless accelerating
        // this frame, and below a height of 150 it is lifted 25 units per second.
        if (bomb)
        {
            PlaneCamera.BombView();
            if (!accelerateFlag)
                BrakeBomb();
            if (plane.GetH() < 150)
            {
                v = plane.transform.position;
                v.y += Time.deltaTime * 25;
                plane.transform.position = v;
            }
        }

        // Brakes when another plane is within 150 in front.
        PlaneBody closestPlane = PlaneManager.GetPlaneInFront(plane, 150);
        if (closestPlane != null)  
            Brake();

        joystick = Vector2.zero;

        // Missile view flies the plane automatically: nose-down input of -0.3 below a height of
        // 200, otherwise leveling by pitch/25, with a steady 0.4 sideways. It returns early, so no
        // steering or weapon input is read.
        if (PlaneCamera.IsMissileView())
        {
            if (plane.GetH() < 200f)
            {
                joystick.y = -0.3f;
            }
            else
            {
                joystick.y = -plane.GetPitch() / 25f;
            }
            joystick.x = 0.4f;
            plane.SetJoystickPlayer(joystick);
            return;
        }

        // Mouse activation waits one second past startTime, then needs the cursor within a tenth
        // of the screen size of the center on both axes, e.g. within 192 pixels horizontally on a
        // 1920-wide screen.
        if (!steeringEnabled && waitForMouseInScreenCenterToActivateSteering && startTime > 0 && Time.time - startTime > 1.0f)
        {
            if (Mathf.Abs(Input.mousePosition.x - Screen.width / 2) < Screen.width / 10)
                if (Mathf.Abs(Input.mousePosition.y - Screen.height / 2) < Screen.height / 10)
                {
                    steeringEnabled = true;
                    waitForMouseInScreenCenterToActivateSteering = false;
                    Message.Hide();
                }
        }

        // With steering off, the only input is leveling by pitch/25.
        if (!steeringEnabled)
        {
            joystick.y = -plane.GetPitch() / 25f;
            plane.SetJoystickPlayer(joystick);
        }

        if (steeringEnabled)
        {
            // The controller is read on desktop, once a controller has been used, or on the
            // on-screen-joystick setting during the first 30 seconds. That window lets a physical
            // controller take over early.
            if (!Platform.mobile || Platform.editor || inputFromController || (MUI_data.Get(eCheck.flyJoystick) && (startTime <= 0 || Time.time - startTime < 30)))
            {
                Vector2 fv = ControllerInput.GetFlyVector();
                joystick.x = -Mathf.Clamp(fv.x, -1, 1);
                joystick.y = -Mathf.Clamp(fv.y, -1, 1);
                if (!inputFromController)
                {
                    if (joystick.x != 0 || joystick.y != 0)
                    {
                        inputFromController = true;
                        //onscreen joystick disabled by pc controller attached and used
                        VirtualJoystick.DisableByController();
                    }
                }
            }

            if (!inputFromController && Platform.mobile)
            {
                if (MUI_data.Get(eCheck.flyJoystick))
                {
                    joystick = VirtualJoystick.axis * -1;
                }
                else
                {
                    // Tilt gain is 2 + 2 times the tilt slider. The vertical neutral point is
                    // acceleration.y = -0.7; for example, with gain 3, a y of -0.5 gives (0.2)*3 =
                    // 0.6.
                    float accelMul = 2.0f + 2.0f * MUI_data.GetFloat(eSlider.tilt);
                    joystick.x = Mathf.Clamp(-Input.acceleration.x * accelMul, -1, 1);
                    joystick.y = Mathf.Clamp((Input.acceleration.y + 0.7f) * accelMul, -1, 1);
                }
            }

            if (MUI_data.Get(eCheck.flyInvertControls))
                joystick.y *= -1;
        }

        // Primary fire drops a bomb in bomb mode (only while the bomb counter shows) or in dive
        // mode; otherwise it fires the gun.
        if (ControllerInput.GetShootPrimary())
        {
            if (bomb)
            {
                if (bombText.gameObject.activeInHierarchy || uiHidden)
                {
                    DropBomb();
                }
            }
            else if (diveMode)
            {
                DropBomb();
            }
            else if (gunButton.activeInHierarchy || uiHidden)
            {
                ShootGun();
            }
        }

        // Each input below is honored only while its HUD element is visible, or while the UI is
        // hidden by the testing helper, so visibility also serves as availability.
        if (aimButton != null && (aimButton.activeInHierarchy || uiHidden))
        {
            if (ControllerInput.GetAim())
            {
                Aim();
            }
        }

        if (accelerateButton1 != null && (accelerateButton1.activeInHierarchy || uiHidden) ||
            accelerateButton2 != null && accelerateButton2.activeInHierarchy)
        {
            if (ControllerInput.GetAccelerate())
            {
                Accelerate();
            }
        }

        if (rocketText.gameObject.activeInHierarchy || uiHidden)
        {
            if (ControllerInput.GetLaunchRocket())
            {
                LaunchRocket();
            }
        }

        if (cannon20mmText.gameObject.activeInHierarchy || uiHidden)
        {
            if (ControllerInput.GetShoot20mm())
            {
                Shoot20mm();
            }
        }

        if (bombModeButton.activeInHierarchy || uiHidden)
        {
            if (ControllerInput.GetSwitchGunBomb())
            {
                SwitchGunBomb();
            }
        }
        if (torpedoText.gameObject.activeInHierarchy || uiHidden)
        {
            if (ControllerInput.GetDropTorpedo())
            {
                DropTorpedo();
            }
        }

        if (bomb)
        {
            bombViewY = Mathf.Lerp(bombViewY, joystick.y, Time.deltaTime * 5);
        }

        // Minimum throttle when not accelerating: pitch above 15 gives 1 - pitch/60 (pitch 30
        // gives 0.5). Height below 120 gives 0.35 + h/200 (h 60 gives 0.65), and this second call
        // comes after the first when both apply.
        if (!accelerateFlag)
        {
            if (plane.GetPitch() > 15)
            {
                plane.SetMinTrottle(1 - plane.GetPitch() / 60);
            }

            float h = plane.GetH();
            if (h < 120)
            {
                plane.SetMinTrottle(0.35f + h / 200f);
            }
        }
        else
        {
            accelerateFlag = false;
        }


        // Blends toward the aim-assist vector by aimMul, then decays aimMul by 1 per second, so
        // assist fades out within a second of release.
        joystick = Vector3.Lerp(joystick, aimJoystick, aimMul);
        aimMul = Mathf.Max(0, aimMul - Time.deltaTime);

        if (lookBackButton.activeInHierarchy || uiHidden)
        {
            if (ControllerInput.GetLookBack())
            {
                LookBack();
            }
        }

        // The look-back mirror is applied after blending. Bomb mode then replaces vertical input
        // with leveling by pitch/25.
        joystick.x *= jMul;
        if (bomb)
        {
            joystick.y = -plane.GetPitch() / 25f;
        }

        // Altitude guards apply only with aim help on. Below a height of 45 with no aim point,
        // vertical input is capped at the leveling value. Below 10, the plane and camera are both
        // raised by the shortfall, e.g. h 7 lifts both by 3.
        if (!MUI_data.Get(eCheck.flyNoAimHelp))
        {
            if (plane.GetH() < 45 && aimPos.y < 0)
            {
                joystick.y = Mathf.Min(joystick.y, -plane.GetPitch() * 0.01f);
            }

            if (plane.GetH() < 10)
            {
                float diff = 10 - plane.GetH();
                v = plane.transform.position;
                v.y += diff;
                plane.transform.position = v;

                v = PlaneCamera.t.position;
                v.y += diff;
                PlaneCamera.t.position = v;
                plane.ResetGetH();
            }
        }

        plane.SetJoystickPlayer(joystick);

        // Reset so LookBack mirrors only the frames in which it is called.
        jMul = 1;

        // Once the aim lock has lapsed, the aim point and target are cleared.
        if (aimMode < 1 && aimPos.y > 0)
        {
            aimPos.y = -100;
            aimTarget = null;
        }

        if (aimMode > 0)
            aimMode--;

        CheckDiveMode();
    }

    public static bool AreInGameButtonsCollidersEnabled()
    {
        if(instance == null)
        {
            return false;
        }

        return instance.inGameButtonsCollidersEnabled;
    }

    /// <summary>
    /// Button colliders are off on desktop when a mouse drives steering and on in every other case.
    /// </summary>
    public void UpdateEnabledInGameColliders()
    {
        if (!Platform.mobile || Platform.editor)
        {
            if (ControllerInput.HaveAttachedMouseWithMappedFlySteering())
            {
                inGameButtonsCollidersEnabled = false;
            }
            else
            {
                inGameButtonsCollidersEnabled = true;
            }
        }
        else
        {
            inGameButtonsCollidersEnabled = true;
        }

        for (int i = 0; i < inGameButtonsColliders.Length; i++)
        {
            if (inGameButtonsColliders[i] != null)
            {
                inGameButtonsColliders[i].enabled = inGameButtonsCollidersEnabled;
            }
        }
    }

    public static PlaneBody[] GetPlanes()
    {
        return planes;
    }

    /// <summary>
    /// The array is sized on first use to the player's plane count plus 4. Each plane fills the
    /// first empty slot; once the array is full, further planes are not stored.
    /// </summary>
    public static void AddPlane(PlaneBody p)
    {
        if (planes == null)
        {
            int legacyExtraPlanes = 4;
            planes = new PlaneBody[Player.GetPlanesCount() + legacyExtraPlanes];
        }

        for (int i = 0; i < planes.Length; i++)
        {
            if (planes[i] == null)
            {
                planes[i] = p;
                break;
            }
        }
    }

    /// <summary>
    /// Returns true only if the hull's object has a PlaneBody listed in planes.
    /// </summary>
    public static bool IsPlayer(Hull h)
    {
        if (planes == null)
        {
            return false;
        }

        PlaneBody body = h.gameObject.GetComponent<PlaneBody>();
        if (body == null)
        {
            return false;
        }

        for (int i = 0; i < planes.Length; i++)
        {
            if (planes[i] == body)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Planes with damage above 0.25 write their HP back to their player-plane record. The
    /// experience bonus is granted only when no plane's HP was written back.
    /// </summary>
    public static void ApplyPlanesHP()
    {
        bool allPlanesUndamaged = true;

        for (int i = 0; i < planes.Length; i++)
        {
            if (planes[i] != null)
            {
                Hull h = planes[i].GetComponent<Hull>();
                if (h != null)
                {
                    if (h.GetDamage() > 0.25f)
                    {
                        if (planes[i].GetPlayerPlane() != null)
                        {
                            planes[i].GetPlayerPlane().SetMissionHP(h.GetHP());
                            allPlanesUndamaged = false;
                        }
                    }
                }
            }
        }

        if (allPlanesUndamaged)
        {
            Player.AddExp(Player.expForNotDamagedPlanes);
        }

    }
    private static PlaneBody[] planes = null;

    /// <summary>
    /// Every 0.33 seconds, shows "playable/total" (e.g. "2/3") or just the total when all are
    /// playable. With fewer than 2 planes it hides the counter's parent and stops.
    /// </summary>
    public IEnumerator CountPlanes()
    {
        planesText.text = "";
        yield return new WaitForSeconds(1.11f);

        while (true)
        {
            int count = 0;
            int countActive = 0;

            for (int i = 0; i < planes.Length; i++)
            {
                if (planes[i] != null)
                {
                    count++;
                    if (planes[i].aiPilot)
                    {
                        if (planes[i].aiPilot.CanBePlayedByPlayer(checkDist: true))
                        {
                            countActive++;
                        }
                    }
                }
            }

            if (count < 2)
            {
                planesText.transform.parent.gameObject.SetActive(false);
                yield break;
            }

            if (countActive < count)
                planesText.text = countActive + "/" + count;
            else
                planesText.text = "" + count;

            yield return new WaitForSeconds(0.33f);
        }
    }

    /// <summary>
    /// With no current plane, picks the first playable default plane, else the first playable
    /// plane. Otherwise it searches forward from the slot after the current plane, then from slot
    /// 0. Example: 4 slots, current at index 1, search order 2, 3, then 0, 1. If the current plane
    /// is the only playable one, it is set again.
    /// </summary>
    public void NextPlane(bool checkDist)
    {
        if (planes == null)
            return;

        int i = 0;
        if (plane == null)
        {
            PlaneBody prefPlane = null;
            for (i = 0; i < planes.Length; i++)
            {
                if (planes[i] != null && planes[i].aiPilot.CanBePlayedByPlayer(checkDist))
                {
                    if (planes[i].GetPlayerPlane() != null && planes[i].GetPlayerPlane().isDefaultPlane)
                    {
                        prefPlane = planes[i];
                        break;
                    }
                    else if (prefPlane == null)
                    {
                        prefPlane = planes[i];
                    }
                }
            }

            if (prefPlane != null)
            {
                SetPlane(prefPlane);
                return;
            }

        }

        for (i = 0; i < planes.Length; i++)
        {
            if (planes[i] == plane)
                break;
        }

        // If the current plane is in the last slot, the search wraps to slot 0.
        if (i == planes.Length - 1)
            i = 0;
        else
            i++;


        for (int j = i; j < planes.Length; j++)
        {
            if (planes[j] != null && planes[j].aiPilot.CanBePlayedByPlayer(checkDist))
            {
                SetPlane(planes[j]);
                return;
            }
        }


        for (int j = 0; j < planes.Length; j++)
        {
            if (planes[j] != null && planes[j].aiPilot.CanBePlayedByPlayer(checkDist))
            {
                SetPlane(planes[j]);
                return;
            }
        }
    }

    /// <summary>
    /// Shows the out-of-ammo hint only when some playable plane can reload, some playable plane
    /// cannot, and a plane that can reload is not the current one. It also needs no other message
    /// on screen.
    /// </summary>
    void CheckOutOfBombsMsg()
    {
        if (Time.time - lastOutOfAmmoCheckTime < 1.0f)
        {
            return;
        }

        lastOutOfAmmoCheckTime = Time.time;

        if (displayedOutOfAmmoMsg)
        {
            return;
        }

        if ((Time.time - lastOutOfAmmoMsgTime) < 30.0f) //30 sec "silence" period
        {
            return;
        }

        bool scanned_otherPlanesCanReload = false;
        bool scanned_otherPlanesCantReload = false;
        bool scanned_otherPlaneThatCanReloadIsNotUser = false;

        for (int i = 0; i < planes.Length; i++)
        {
            if (planes[i] != null)
            {
                if (planes[i].aiPilot.CanReload() && planes[i].aiPilot.CanBePlayedByPlayer(checkDist: true))
                {
                    scanned_otherPlanesCanReload = true;

                    if (planes[i] != GetPlane())
                    {
                        scanned_otherPlaneThatCanReloadIsNotUser = true;
                    }
                }
                else if (planes[i].aiPilot.CanBePlayedByPlayer(checkDist: true))
                {
                    scanned_otherPlanesCantReload = true;
                }
            }
        }

        if (!scanned_otherPlanesCanReload || !scanned_otherPlanesCantReload || !scanned_otherPlaneThatCanReloadIsNotUser)
        {
            return;
        }

        if (Message.IsVisible())
        {
            return;
        }

        if (Trl.Has("tMsgPlaneOutOfAmmo"))
        {
            Message.Show(Trl.Get("tMsgPlaneOutOfAmmo"), 5.0f);
        }

        lastOutOfAmmoMsgTime = Time.time;
        displayedOutOfAmmoMsg = true;
    }

    /// <summary>
    /// Clears the shown flag so the hint can appear again, still subject to the 30-second gap.
    /// </summary>
    public void OnFlyReload(AIPilot aip)
    {
        displayedOutOfAmmoMsg = false;
    }
}
