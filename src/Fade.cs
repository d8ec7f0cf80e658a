using UnityEngine;

//затемнение при входе в сцену; хранит текущую подсказку
public class Fade : MonoBehaviour {
	public static string text = string.Empty;
	public float fadeInSeconds = 1f;

	static float fadeInEnd = 0;
	static int hint = -1;

	static Fade() {
		ChangeHint();
	}

	public void Awake() {
		fadeInEnd = Time.time + fadeInSeconds;
	}

	public static bool IsFadingIn() {
		return Time.time < fadeInEnd;
	}

	/// <summary>
	/// Picks another of the hints tHint0, tHint1, ...
	/// </summary>
	public static void ChangeHint() {
		int count = 0;
		while (Trl.Has("tHint" + count)) count++;
		if (count == 0) return;
		int next = Random.Range(0, count);
		if (next == hint) next = (next + 1) % count;
		hint = next;
		text = Trl.Get("tHint" + hint);
	}
}
