/*
 * Sets the static axis each frame from the held touch, scaled by radius and capped at length 1;
 * DisableByController zeroes it and hides the last awakened joystick.
 */
using UnityEngine;

//экранный джойстик: касание (мышь 0) вокруг центра screenCenter в пикселях
public class VirtualJoystick : MonoBehaviour {
	public static Vector2 axis = Vector2.zero;
	public Vector2 screenCenter = new Vector2(150f, 150f);
	public float radius = 100f;

	static VirtualJoystick instance = null;

	public void Awake() {
		instance = this;
	}

	public void Update() {
		axis = Vector2.zero;
		if (!Input.GetMouseButton(0)) return;
		Vector2 v = ((Vector2)Input.mousePosition - screenCenter) / radius;
		// Mouse at (350,150): v=(2,0), capped to (1,0).
		axis = v.magnitude > 1f ? v / v.magnitude : v;
	}

	public static void DisableByController() {
		axis = Vector2.zero;
		if (instance != null) instance.gameObject.SetActive(false);
	}
}
