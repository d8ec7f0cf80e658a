/*
 * Counts torpedoes; DropTorpedo spends one and returns false once none remain.
 */
using UnityEngine;

public class TorpedoBay : MonoBehaviour {
	public int torpedos = 1;

	public bool HasTorpedo() {
		return torpedos > 0;
	}

	public bool DropTorpedo() {
		if (!HasTorpedo()) return false;
		torpedos--;
		return true;
	}
}
