using UnityEngine;

//кнопка нажимается аппаратной кнопкой "назад"
public class MUI_backButton : MonoBehaviour {
	public void Update() {
		if (Input.GetKeyDown("escape")) gameObject.SendMessage("Click");
	}
}
