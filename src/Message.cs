/*
 * The text and expiry are static, so Show and Hide work without an instance. Each instance's
 * Update shows or hides its TextMesh.
 */
using UnityEngine;

//сообщение поверх экрана полета; без срока висит до Hide
public class Message : MonoBehaviour {
	public TextMesh textMesh;

	static string text = string.Empty;
	static float hideTime = 0;

	public static void Show(string t) {
		Show(t, -1);
	}

	public static void Show(string t, float seconds) {
		text = t;
		// A negative duration means the message never expires; it goes only through Hide or a
		// later Show.
		hideTime = seconds < 0 ? float.MaxValue : Time.time + seconds;
	}

	public static void Hide() {
		text = string.Empty;
	}

	public static bool IsVisible() {
		return text.Length > 0 && Time.time < hideTime;
	}

	public void Update() {
		textMesh.gameObject.SetActive(IsVisible());
		textMesh.text = text;
	}
}
