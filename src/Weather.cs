/*
 * Once per changeQuality request, shows highQualityOnly objects only while lowRes is off, skipping
 * destroyed entries.
 */
using UnityEngine;

//погода; changeQuality просит заново применить качество графики
public class Weather : MonoBehaviour {
	public static bool changeQuality = false;
	public GameObject[] highQualityOnly;

	public void Update() {
		if (!changeQuality) return;
		changeQuality = false;
		bool lowRes = MUI_data.Get(eCheck.lowRes);
		foreach (GameObject go in highQualityOnly) {
			if (go) go.SetActive(!lowRes);
		}
	}
}
