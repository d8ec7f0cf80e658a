using UnityEngine;

/// <summary>
/// Follows the player's plane from behind (or ahead with LookBack, above in bomb view). Each frame
/// the field of view asked for by SetFOV and SetFOVMin is applied, then the request goes back to
/// the default.
/// </summary>
public class PlaneCamera : MonoBehaviour {
	public static Transform t;
	public static float targetFOV = 60f;
	public float defaultFOV = 60f;

	static Transform target;
	static float zoom = 1f;
	static float fov = 60f;
	static float shake = 0;
	static bool lookBack = false;
	static bool bomb = false;
	static bool bombView = false;
	static bool missileView = false;

	Camera cam;

	public void Awake() {
		t = transform;
		cam = GetComponent<Camera>();
		fov = defaultFOV;
		missileView = false;
	}

	public static void SetTarget(Transform newTarget, float newZoom) {
		target = newTarget;
		zoom = newZoom;
	}

	public static void LookBack() {
		lookBack = true;
	}

	public static void SetFOV(float f) {
		fov = f;
	}

	public static void SetFOVMin(float f) {
		fov = Mathf.Min(fov, f);
	}

	public static void Shake(float amount) {
		shake = Mathf.Max(shake, amount);
	}

	public static void SetBomb(bool b) {
		bomb = b;
	}

	public static void BombView() {
		bombView = true;
	}

	public static bool IsMissileView() {
		return missileView;
	}

	//переключается кнопками вида ракеты
	void MissileView() {
		missileView = !missileView;
	}

	public void LateUpdate() {
		if (target != null) {
			Vector3 dir = lookBack ? -target.forward : target.forward;
			Vector3 pos = target.position - dir * (10f * zoom) + Vector3.up * (3f * zoom);
			if (bomb && bombView) pos = target.position + Vector3.up * (30f * zoom);
			pos += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * (shake * 0.02f);
			transform.position = pos;
			transform.rotation = lookBack ? target.rotation * Quaternion.Euler(0, 180f, 0) : target.rotation;
		}
		targetFOV = fov;
		fov = defaultFOV;
		if (cam != null) cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, targetFOV, Time.deltaTime * 3f);
		lookBack = false;
		bombView = false;
		shake = Mathf.Max(0, shake - Time.deltaTime * 10f);
	}
}
