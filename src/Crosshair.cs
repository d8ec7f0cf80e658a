/*
 * Keeps bomb and dive modes in statics and shows the matching sight on the one live crosshair.
 */
using UnityEngine;

//прицел: пулеметный, бомбовый или для пикирования
public class Crosshair : MonoBehaviour {
	public GameObject gunSight;
	public GameObject bombSight;
	public GameObject diveSight;

	public static bool bomb = false;
	public static bool dive = false;
	static Crosshair instance = null;

	public void Awake() {
		instance = this;
	}

	public static void Setup(PlaneBody plane, bool bombMode, bool diveMode) {
		bomb = bombMode;
		// Bomb mode wins, so dive is false whenever bomb is true.
		dive = diveMode && !bombMode;
		// The mode statics are set even when no crosshair exists.
		if (instance == null) return;
		instance.gunSight.SetActive(plane != null && !bomb && !dive);
		instance.bombSight.SetActive(plane != null && bomb);
		instance.diveSight.SetActive(plane != null && dive);
	}
}
