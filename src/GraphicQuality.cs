/*
 * Applies the MUI_data low-resolution setting by hiding the forest and cloud objects, lowering the
 * global shader LOD and L_O_D.mul, and flagging Weather to change quality. Update reapplies it
 * whenever the setting differs from the last applied value.
 */
using UnityEngine;
using System.Collections;

public class GraphicQuality : MonoBehaviour {
	bool	lowRes;

	public	static	GameObject	forest;
	public	static	GameObject	clouds;
	public	static	GameObject	cirrus;

	/// <summary>
	/// Sixteen frames pass before the first Change, and Update stays idle until ready is set here.
	/// </summary>
	IEnumerator Start() {
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;

		Change();

		ready = true;
	}

	bool	ready;

	void Update() {
		if (!ready) return;
		if (lowRes != MUI_data.Get(eCheck.lowRes)) {
			Change();
		}
	}

	void Change() {
		lowRes = MUI_data.Get(eCheck.lowRes);

		Weather.changeQuality = true;

		if (forest) forest.SetActive(!lowRes);
		if (clouds) clouds.SetActive(!lowRes);
		if (cirrus) cirrus.SetActive(!lowRes);
		if (lowRes) {
			Shader.globalMaximumLOD = 200;
			L_O_D.mul = 0.8f;
		} else {
			Shader.globalMaximumLOD = 300;
			L_O_D.mul = 1f;
		}
	}
}
