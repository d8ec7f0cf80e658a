/*
 * The scale swings between (1 − amount) and (1 + amount) times the scale at Awake. It uses
 * unscaled time, and the base scale comes back on disable.
 */
using UnityEngine;

//пульсация размера, пока компонент включен
public class MUI_effect_Pulse : MonoBehaviour {
	public float amount = 0.1f;
	public float speed = 4f;

	Vector3 baseScale;

	public void Awake() {
		baseScale = transform.localScale;
	}

	public void Update() {
		transform.localScale = baseScale * (1f + amount * Mathf.Sin(Time.unscaledTime * speed));
	}

	public void OnDisable() {
		transform.localScale = baseScale;
	}
}
