/*
 * Tracks the live base menu in a static, so static calls can ask whether any base window is open
 * and restore its colour set.
 */
using UnityEngine;

//меню базы: окна базы и набор цветов базы
public class BaseMenu : MonoBehaviour {
	public GameObject[] windows;
	public int colorSet = 0;

	static BaseMenu instance = null;

	public void Awake() {
		instance = this;
	}

	public void OnDestroy() {
		// Clears the static only if it still points at this menu, so a newer menu that woke first
		// is kept.
		if (instance == this) instance = null;
	}

	public static bool IsOpenedAnyBaseWindow() {
		if (instance == null) return false;
		foreach (GameObject w in instance.windows) {
			if (w != null && w.activeSelf) return true;
		}
		return false;
	}

	public static void RestoreColorSet() {
		// With no menu, set 0 is restored.
		ColorSetup.Set(instance != null ? instance.colorSet : 0);
	}
}
