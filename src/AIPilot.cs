using UnityEngine;

/// <summary>
/// Flies a plane that the player is not flying: level and straight. A squadron plane whose bays
/// are empty flies off to reload for reloadSeconds, while it has reloads left.
/// </summary>
public class AIPilot : MonoBehaviour {
	public static int groundLayerMask;
	public static int hullLayerMask;
	public static int hullGroundLayerMask;

	public float maxPlayerDistance = 2000f;
	public int reloads = 1;
	public float reloadSeconds = 20f;

	PlaneBody plane;
	BombBay bombBay;
	RocketBay rocketBay;
	TorpedoBay torpedoBay;
	Cannon20mm cannon20mm;
	int[] full;
	float reloadedTime = -1f;

	public void Awake() {
		plane = GetComponent<PlaneBody>();
		bombBay = GetComponent<BombBay>();
		rocketBay = GetComponent<RocketBay>();
		torpedoBay = GetComponent<TorpedoBay>();
		cannon20mm = GetComponent<Cannon20mm>();
	}

	public void Start() {
		full = new int[] { bombBay ? bombBay.bombs : 0, rocketBay ? rocketBay.rockets : 0, torpedoBay ? torpedoBay.torpedos : 0, cannon20mm ? cannon20mm.ammo : 0 };
	}

	/// <summary>
	/// A living plane of the squadron, and with checkDist near enough to the player's plane.
	/// </summary>
	public bool CanBePlayedByPlayer(bool checkDist) {
		if (plane == null || !plane.IsAlive() || plane.GetPlayerPlane() == null) return false;
		if (!checkDist) return true;
		PlaneBody current = PlaneSteering.GetPlane();
		if (current == null || current == plane) return true;
		return (current.transform.position - transform.position).magnitude < maxPlayerDistance;
	}

	public bool CanReload() {
		if (reloads < 1 || full == null || full[0] + full[1] + full[2] + full[3] == 0) return false;
		return !(bombBay && bombBay.HasBombs()) && !(rocketBay && rocketBay.HasRocket())
			&& !(torpedoBay && torpedoBay.HasTorpedo()) && !(cannon20mm && cannon20mm.HasAmmo());
	}

	public void Update() {
		if (plane == null || !plane.IsAlive() || PlaneSteering.GetPlane() == plane) {
			reloadedTime = -1f;
			return;
		}
		plane.SetJoystickPlayer(new Vector2(0, -plane.GetPitch() / 25f));

		if (!CanReload()) return;
		if (reloadedTime < 0) {
			reloadedTime = Time.time + reloadSeconds;
		} else if (Time.time >= reloadedTime) {
			reloadedTime = -1f;
			reloads--;
			if (bombBay) bombBay.bombs = full[0];
			if (rocketBay) rocketBay.rockets = full[1];
			if (torpedoBay) torpedoBay.torpedos = full[2];
			if (cannon20mm) cannon20mm.ammo = full[3];
			if (PlaneSteering.instance != null) PlaneSteering.instance.SendMessage("OnFlyReload", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
