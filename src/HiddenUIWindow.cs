/*
 * Counts the instances that are enabled right now. IsVisible is true while at least one is
 * enabled.
 */
using UnityEngine;

//окно, открытое при спрятанном интерфейсе
public class HiddenUIWindow : MonoBehaviour {
	static int visible = 0;

	public void OnEnable() {
		visible++;
	}

	public void OnDisable() {
		visible--;
	}

	public static bool IsVisible() {
		return visible > 0;
	}
}
