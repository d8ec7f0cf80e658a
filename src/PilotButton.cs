/*
 * Its setters and Click are private and reached by SendMessage. SetPilot also fills the label with
 * the name and the skills, for example "Name\n0 2 0 0".
 */
using UnityEngine;

//кнопка пилота в меню пилотов: 0 - посадить в самолет, 1 - обучать, 2 - нанять
public class PilotButton : MonoBehaviour {
	public TextMesh nameText;

	MenuPilots parentWnd;
	int mode = 0;
	Pilot pilot;

	void SetParentWnd(MenuPilots wnd) {
		parentWnd = wnd;
	}

	void SetMode(int m) {
		mode = m;
	}

	void SetPilot(Pilot p) {
		pilot = p;
		if (nameText == null) return;
		nameText.text = p.name + "\n" + string.Join(" ", p.skills);
		nameText.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}

	void Click() {
		if (pilot == null || parentWnd == null) return;
		if (mode == 0) {
			if (PlayerPlanes.currentPlane == null) return;
			PlayerPlane plane = PlayerPlanes.currentPlane.GetComponent<PlayerPlane>();
			// The pilot is cleared from every seat of every plane first, so it never sits in two
			// seats. It is then put in the selected seat of the current plane.
			foreach (PlayerPlane p in Player.planes) {
				if (p == null) continue;
				for (int i = 0; i < p.pilots.Length; i++) {
					if (p.pilots[i] == pilot) p.pilots[i] = null;
				}
			}
			plane.pilots[MenuPilots.seat] = pilot;
			parentWnd.UpdatePilotsList(false);
		} else if (mode == 1) {
			parentWnd.StartTraining(pilot);
		} else if (!Player.pilots.Contains(pilot)) {
			Player.AddPilot(pilot);
			parentWnd.RemovePilot(pilot);
		}
	}
}
