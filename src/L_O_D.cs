/*
 * Shows exactly one child level, picked by camera distance. For example, 700 units with
 * levelDistance 300 and mul 1 gives level 2, clamped to the last level.
 */
using UnityEngine;

//уровни детализации по расстоянию до камеры; mul - множитель расстояний
public class L_O_D : MonoBehaviour {
	public static float mul = 1f;
	public GameObject[] levels;
	public float levelDistance = 300f;

	bool close = false;

	/// <summary>
	/// Received by message; it pins the object to level 0 for good.
	/// </summary>
	void SetCloseLOD() {
		close = true;
	}

	public void Update() {
		if (levels == null || levels.Length == 0) return;
		int level = 0;
		if (!close && PlaneCamera.t != null) {
			float dist = (PlaneCamera.t.position - transform.position).magnitude;
			level = Mathf.Clamp((int)(dist / (levelDistance * mul)), 0, levels.Length - 1);
		}
		for (int i = 0; i < levels.Length; i++) levels[i].SetActive(i == level);
	}
}
