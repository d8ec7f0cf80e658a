/*
 * Re-wraps a TextMesh when it gets the TextChanged message, using the width set by SetWidth.
 */
using System.Collections.Generic;
using UnityEngine;

//текст, переносимый по словам в заданную ширину
public class MUI_Text : MonoBehaviour {
	float width = 0;

	void SetWidth(float w) {
		width = w;
	}

	void TextChanged() {
		TextMesh tm = GetComponent<TextMesh>();
		// Until a positive width is set, the text is left as it is.
		if (width <= 0) return;
		// Each character is taken as half the character size wide. For example, width 10 and size
		// 1 allow 20 characters a line.
		int maxChars = (int)Mathf.Max(1, width / (tm.characterSize * 0.5f));
		List<string> lines = new List<string>();
		foreach (string paragraph in tm.text.Split('\n')) {
			string line = string.Empty;
			foreach (string word in paragraph.Split(' ')) {
				// A word longer than maxChars still goes on its own line unbroken, and existing
				// line breaks are kept.
				if (line.Length > 0 && line.Length + 1 + word.Length > maxChars) {
					lines.Add(line);
					line = word;
				} else {
					line = line.Length > 0 ? line + " " + word : word;
				}
			}
			lines.Add(line);
		}
		tm.text = string.Join("\n", lines);
	}
}
