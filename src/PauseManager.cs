/*
 * Sets the global Time.timeScale: 0 freezes anything driven by Time.deltaTime, and 1 is normal
 * speed.
 */
using UnityEngine;

public static class PauseManager {
	public static void SetTimeScale(float scale) {
		Time.timeScale = scale;
	}
}
