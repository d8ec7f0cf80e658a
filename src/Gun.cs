/*
 * Each accepted shot adds heat up to 1, and Update cools it every frame. Once heat reaches 1 the
 * gun refuses to fire until it has cooled all the way to 0. With the defaults, 20 shots overheat
 * it, and cooling from 1 takes about 3.3 s.
 */
using UnityEngine;

//пулемет самолета: нагревается от стрельбы; перегретый не стреляет, пока не остынет
public class Gun : MonoBehaviour {
	public float fireInterval = 0.1f;
	public float heatPerShot = 0.05f;
	public float coolPerSecond = 0.3f;

	float temperature = 0;
	float lastShotTime = -1f;
	bool overheated = false;

	public float GetTemperature() {
		return temperature;
	}

	public bool Shoot(Vector3 aimPos) {
		// Shots come at most once per fireInterval; lastShotTime is -1 before the first shot.
		if (overheated || (lastShotTime >= 0 && Time.time - lastShotTime < fireInterval)) return false;
		lastShotTime = Time.time;
		temperature = Mathf.Min(1f, temperature + heatPerShot);
		overheated = temperature >= 1f;
		return true;
	}

	public void Update() {
		temperature = Mathf.Max(0, temperature - coolPerSecond * Time.deltaTime);
		if (temperature == 0) overheated = false;
	}
}
