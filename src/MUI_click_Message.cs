using UnityEngine;

//по клику отправляет сообщение цели и/или закрывает окно
public class MUI_click_Message : MonoBehaviour {
	public GameObject target;
	public string message = string.Empty;
	public GameObject closeWindow;

	public void Click() {
		if (target != null && message.Length > 0) target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		if (closeWindow != null) closeWindow.SetActive(false);
	}
}
