/*
 * Keeps the content's resting position from Awake and moves relative to it.
 */
using UnityEngine;

//прокручиваемый список: содержимое size с центром в offset
public class MUI_Scroll : MonoBehaviour {
	Vector2 size;
	Vector2 offset;
	Vector3 startPos;

	public void Awake() {
		startPos = transform.localPosition;
	}

	public void SetSize(Vector2 s) {
		size = s;
	}

	public void SetOffset(Vector2 o) {
		offset = o;
	}

	public void ResetScroll() {
		transform.localPosition = startPos;
	}

	public void ScrollTo(float x, float y) {
		// The negated scroll position is clamped to offset ± half the size. For example, size.x
		// 10, offset.x 0 and x 8 give -8, clamped to -5.
		float px = Mathf.Clamp(-x, offset.x - size.x / 2f, offset.x + size.x / 2f);
		float py = Mathf.Clamp(-y, offset.y - size.y / 2f, offset.y + size.y / 2f);
		transform.localPosition = startPos + new Vector3(px, py, 0);
	}
}
