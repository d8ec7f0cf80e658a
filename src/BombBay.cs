using UnityEngine;

//бомбовый отсек; diveBomber может бомбить с пикирования
public class BombBay : MonoBehaviour {
	public int bombs = 2;
	public bool diveBomber = false;

	public bool HasBombs() {
		return bombs > 0;
	}

	public bool DropBomb(bool dive) {
		if (!HasBombs() || (dive && !diveBomber)) return false;
		bombs--;
		return true;
	}
}
