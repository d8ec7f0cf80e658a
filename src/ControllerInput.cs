/*
 * Maps keys, mouse buttons and gamepad buttons to flight actions, each of them gated by one
 * enabled flag. The fly vector adds the mouse's offset from the screen centre to the input axes on
 * a desktop with a mouse. The shoot and launch calls set a rumble strength.
 */
using UnityEngine;

/// <summary>
/// The player's controls from the keyboard, mouse and gamepad. The mouse steers when it is
/// present on a desktop: its offset from the screen centre is the fly vector.
/// </summary>
public static class ControllerInput {
	public static float rumble = 0;
	/// <summary>
	/// While false, every query returns false or a zero vector.
	/// </summary>
	static bool enabled = true;

	public static void SetEnabled(bool e) {
		enabled = e;
	}

	static bool Key(string key, string button) {
		return enabled && (Input.GetKey(key) || Input.GetKey(button));
	}

	/// <summary>
	/// True only on the frame the key or button goes down, so the rocket, torpedo and menu actions
	/// fire once per press.
	/// </summary>
	static bool KeyDown(string key, string button) {
		return enabled && (Input.GetKeyDown(key) || Input.GetKeyDown(button));
	}

	/// <summary>
	/// Firing and aiming also take the left and right mouse buttons.
	/// </summary>
	public static bool GetShootPrimary() { return Key("space", "joystick button 0") || (enabled && Input.GetMouseButton(0)); }
	public static bool GetAim() { return Key("left ctrl", "joystick button 4") || (enabled && Input.GetMouseButton(1)); }
	public static bool GetAccelerate() { return Key("left shift", "joystick button 5"); }
	public static bool GetShoot20mm() { return Key("f", "joystick button 2"); }
	public static bool GetLookBack() { return Key("c", "joystick button 8"); }
	public static bool GetLaunchRocket() { return KeyDown("r", "joystick button 1"); }
	public static bool GetSwitchGunBomb() { return KeyDown("b", "joystick button 3"); }
	public static bool GetDropTorpedo() { return KeyDown("t", "joystick button 9"); }
	public static bool GetPause() { return KeyDown("p", "joystick button 7"); }
	public static bool GetNextPlane() { return KeyDown("n", "joystick button 6"); }
	public static bool GetMissileView() { return KeyDown("m", "joystick button 10"); }
	public static bool GetPlanesList() { return KeyDown("l", "joystick button 11"); }
	public static bool GetMenu() { return KeyDown("escape", "joystick button 12"); }

	public static bool HaveAttachedMouseWithMappedFlySteering() {
		return enabled && Input.mousePresent && !Platform.mobile;
	}

	/// <summary>
	/// Both mouse offsets are divided by half the screen height. On 800x600 with the mouse at (700,
	/// 300), x gains (700 - 400) / 300 = 1 and y gains 0. The sum is not clamped.
	/// </summary>
	public static Vector2 GetFlyVector() {
		if (!enabled) return Vector2.zero;
		Vector2 v = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
		if (HaveAttachedMouseWithMappedFlySteering()) {
			v.x += (Input.mousePosition.x - Screen.width / 2) / (Screen.height / 2);
			v.y += (Input.mousePosition.y - Screen.height / 2) / (Screen.height / 2);
		}
		return v;
	}

	//отдача на геймпад
	public static void OnPlaneShoot() { rumble = 0.1f; }
	public static void OnPlaneShoot20mm() { rumble = 0.2f; }
	public static void OnPlaneLaunchRocket() { rumble = 0.3f; }
	public static void OnPlaneDropBomb() { rumble = 0.3f; }
	public static void OnPlaneDropTorpedo() { rumble = 0.3f; }
}
