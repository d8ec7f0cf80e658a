using UnityEngine;

/// <summary>
/// A plane that flies by its joystick and throttle in the plainest way: the joystick's y turns the
/// pitch (positive is nose down), its x the heading, both starting from the placed rotation.
/// Throttle, its minimum and the turn rate hold for one frame. Planes of the player's squadron
/// (with a playerPlane) join PlaneSteering.
/// </summary>
public class PlaneBody : MonoBehaviour {
	public Transform rollNode;
	public float zoom = 1f;
	public float pitch = 0;
	public float speed = 60f;
	public float overdrive = 1f;
	public float turnSpeed = 60f;
	public Gun cannon;
	public AIPilot aiPilot;
	public PlayerPlane playerPlane;

	public float trottle = 1f;
	public float minTrottle = 0;

	Hull hull;
	Vector2 joystick;
	float heading = 0;
	float turnMul = 1f;
	float h = float.NaN;

	public void Awake() {
		if (rollNode == null) rollNode = transform;
		if (aiPilot == null) aiPilot = GetComponent<AIPilot>();
		if (cannon == null) cannon = GetComponent<Gun>();
		hull = GetComponent<Hull>();
		Vector3 f = transform.forward;
		heading = Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg;
		pitch = -Mathf.Asin(f.y) * Mathf.Rad2Deg;
	}

	public void OnEnable() {
		PlaneManager.planes.Add(this);
	}

	public void OnDisable() {
		PlaneManager.planes.Remove(this);
	}

	public void Start() {
		if (playerPlane == null) return;
		PlaneSteering.AddPlane(this);
	}

	public void Update() {
		if (!IsAlive()) return;

		float turn = turnSpeed * turnMul * Time.deltaTime;
		pitch = Mathf.Clamp(pitch + joystick.y * turn, -80f, 80f);
		heading -= joystick.x * turn;
		transform.rotation = Quaternion.Euler(pitch, heading, 0);
		if (rollNode != transform) rollNode.localRotation = Quaternion.Euler(0, 0, joystick.x * 45f);
		transform.position += transform.forward * (speed * Mathf.Max(trottle, minTrottle) * Time.deltaTime);

		ResetGetH();
		trottle = 1f;
		minTrottle = 0;
		turnMul = 1f;
	}

	public float GetPitch() {
		return pitch;
	}

	/// <summary>
	/// Height above the ground, which lies at y = 0; kept until ResetGetH.
	/// </summary>
	public float GetH() {
		if (float.IsNaN(h)) h = transform.position.y;
		return h;
	}

	public void ResetGetH() {
		h = float.NaN;
	}

	public void SetTrottle(float t) {
		trottle = t;
	}

	public void SetMinTrottle(float t) {
		minTrottle = t;
	}

	public void SlowTurn(float mul) {
		turnMul = mul;
	}

	public void SetJoystickPlayer(Vector2 j) {
		joystick = j;
	}

	public bool IsAlive() {
		return hull == null || hull.GetHP() > 0;
	}

	public bool HasCannon() {
		return cannon != null;
	}

	public bool Shoot(Vector3 aimPos) {
		return cannon != null && cannon.Shoot(aimPos);
	}

	public PlayerPlane GetPlayerPlane() {
		return playerPlane;
	}
}
