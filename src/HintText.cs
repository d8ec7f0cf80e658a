/*
 * Shows the current Fade hint on a TextMesh; with changeOnEnable set, each enable picks a new hint
 * and sends TextChanged.
 */
using UnityEngine;

//хинты на страницах меню самолета
public class HintText : MonoBehaviour {
	public bool changeOnEnable;

	public void Awake() {
		GetComponent<TextMesh>().text = Fade.text;
	}

	public void OnEnable() {
		if (!changeOnEnable) return;
		Fade.ChangeHint();
		GetComponent<TextMesh>().text = Fade.text;
		
		gameObject.SendMessage("TextChanged");
	}
}
