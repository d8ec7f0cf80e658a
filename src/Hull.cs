using System.Collections.Generic;
using UnityEngine;

//корпус: очки прочности самолета или наземной цели
public class Hull : MonoBehaviour {
	public float hp = 100f;
	public float maxHP = 100f;

	public static List<Hull> all = new List<Hull>();

	public void OnEnable() {
		all.Add(this);
	}

	public void OnDisable() {
		all.Remove(this);
	}

	/// <summary>
	/// The hull of the object or of the nearest parent that has one.
	/// </summary>
	public static Hull Get(Transform t) {
		for (; t != null; t = t.parent) {
			Hull h = t.GetComponent<Hull>();
			if (h != null) return h;
		}
		return null;
	}

	public float GetDamage() {
		return 1f - hp / maxHP;
	}

	public float GetHP() {
		return hp;
	}
}
