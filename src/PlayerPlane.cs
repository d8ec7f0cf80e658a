/*
 * A hangar plane has four pilot seats, and seat 0 decides whether it counts toward the fuel total.
 */
using UnityEngine;

//самолет игрока в ангаре
public class PlayerPlane : MonoBehaviour {
	public bool isDefaultPlane = false;
	public GameObject flightPlane;
	public float hp = 100f;
	public float maxHP = 100f;
	public int fuel = 300;
	public Pilot[] pilots = new Pilot[4];

	public bool IsDamaged() {
		// Any hp below maxHP counts as damaged.
		return hp < maxHP;
	}

	public void SetMissionHP(float missionHP) {
		hp = missionHP;
	}
}
