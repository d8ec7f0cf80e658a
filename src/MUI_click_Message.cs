using UnityEngine;

//по клику отправляет сообщение цели, закрывает окно и/или открывает окно
public class MUI_click_Message : MonoBehaviour {
	public GameObject target;
	public string message = string.Empty;
	public GameObject closeWindow;
	public GameObject openWindow;

	public void Click() {
		if (target != null && message.Length > 0) target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		if (closeWindow != null) closeWindow.SetActive(false);
		if (openWindow != null) openWindow.SetActive(true);
	}
}
