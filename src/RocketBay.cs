/*
 * Holds a rocket count; each successful launch spends one until none remain.
 */
using UnityEngine;

public class RocketBay : MonoBehaviour {
	public int rockets = 4;

	public bool HasRocket() {
		return rockets > 0;
	}

	public bool LaunchRocket(Vector3 aimPos) {
		if (!HasRocket()) return false;
		rockets--;
		return true;
	}
}
