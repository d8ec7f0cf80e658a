/*
 * F10 toggles a flag read through IsUIHidden; on destroy the static instance is cleared only if it
 * still points here.
 */
using UnityEngine;

//для съемки: F10 прячет интерфейс полета
public class TestingHelper : MonoBehaviour {
	public static TestingHelper instance = null;
	bool uiHidden = false;

	public void Awake() {
		instance = this;
	}

	public void OnDestroy() {
		if (instance == this) instance = null;
	}

	public void Update() {
		if (Input.GetKeyDown("f10")) uiHidden = !uiHidden;
	}

	public bool IsUIHidden() {
		return uiHidden;
	}
}
