/*
 * Click shrinks the object to pressScale of the scale it had at Awake. The scale comes back 0.1 s
 * later by unscaled time, so this also works while the game is paused.
 */
using UnityEngine;

//кнопка чуть сжимается при клике
public class MUI_click_Effect : MonoBehaviour {
	public float pressScale = 0.9f;

	bool effectEnabled = true;
	Vector3 baseScale;
	float releaseTime = -1;

	public void Awake() {
		baseScale = transform.localScale;
	}

	public void SetEnabled(bool enable) {
		effectEnabled = enable;
		// Disabling the effect restores the scale at once, even in the middle of a press.
		if (!enable) Release();
	}

	void Click() {
		if (!effectEnabled) return;
		transform.localScale = baseScale * pressScale;
		releaseTime = Time.unscaledTime + 0.1f;
	}

	public void Update() {
		if (releaseTime >= 0 && Time.unscaledTime >= releaseTime) Release();
	}

	void Release() {
		// -1 marks that no press is waiting to be released.
		releaseTime = -1;
		transform.localScale = baseScale;
	}
}
