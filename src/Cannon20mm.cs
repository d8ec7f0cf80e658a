/*
 * Counts cannon shells and allows one shot per fireInterval while any remain.
 */
using UnityEngine;

//пушка 20 мм с ограниченным боезапасом
public class Cannon20mm : MonoBehaviour {
	public int ammo = 20;
	public float fireInterval = 0.25f;

	float lastShotTime = -1f;

	public bool HasAmmo() {
		return ammo > 0;
	}

	public bool Shoot(Vector3 aimPos) {
		// Each accepted shot uses one shell; aimPos is not used here.
		if (!HasAmmo() || (lastShotTime >= 0 && Time.time - lastShotTime < fireInterval)) return false;
		lastShotTime = Time.time;
		ammo--;
		return true;
	}
}
