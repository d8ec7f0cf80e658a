/*
 * The last instance to wake is the one used; GetCamera gives null when there is none.
 */
using UnityEngine;

//ввод меню на камере интерфейса
public class MUI_Input : MonoBehaviour {
	static MUI_Input instance = null;

	public void Awake() {
		instance = this;
	}

	public void OnDestroy() {
		if (instance == this) instance = null;
	}

	public static Camera GetCamera() {
		if (instance == null) return null;
		return instance.GetComponent<Camera>();
	}
}
