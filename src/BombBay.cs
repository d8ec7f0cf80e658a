/*
 * Counts bombs and limits drops by count, dive ability and a minimum time between drops.
 */
using UnityEngine;

//бомбовый отсек; diveBomber может бомбить с пикирования
public class BombBay : MonoBehaviour {
	public int bombs = 2;
	public bool diveBomber = false;
	public float dropInterval = 0.5f;

	float lastDropTime = -1f;

	public bool HasBombs() {
		return bombs > 0;
	}

	public bool DropBomb(bool dive) {
		// For example, with dropInterval 0.5, a drop at 10.0 blocks until 10.5; lastDropTime -1
		// lets the first drop through.
		if (!HasBombs() || (dive && !diveBomber) || (lastDropTime >= 0 && Time.time - lastDropTime < dropInterval)) return false;
		lastDropTime = Time.time;
		bombs--;
		return true;
	}
}
