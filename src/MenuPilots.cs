/*
 * A pilot list menu has three modes: assigning pilots to the current plane, picking one to train,
 * and hiring from a random recruit pool. A change of current plane (OnEnable and Recruit clear the
 * cached plane to force one) or a recruit removal rebuilds the list a frame later. The rebuild
 * clones a hidden template icon into a two-column grid and resizes the scroll area. Each button
 * gets this window, a mode and its pilot by SendMessage.
 */
using UnityEngine;
using System.Collections;

public class MenuPilots : MonoBehaviour {
	public GameObject	icon;
	GameObject			plane;

	public GameObject	trainWindow;
	public GameObject	hangarWindow;
	public GameObject	baseWindow;
	public	GameObject	buttonShowRecruit;

	public	TextMesh[] infoSkillsDescr;

	/// <summary>
	/// Each skill description starts out holding a translation key; its translation is cut at the
	/// first newline, so "A\nB" becomes "A".
	/// </summary>
	public void Awake() {
		icon.SetActive(false);
		buttonShowRecruit.SetActive(false);

		for (int i = 0; i < infoSkillsDescr.Length; i++) {
			string s = Trl.Get(infoSkillsDescr[i].text);
			int lineEnd = s.IndexOf('\n');
			if (lineEnd >= 0) s = s.Substring(0, lineEnd);
			infoSkillsDescr[i].text = s;
		}
	}
	/// <summary>
	/// Clearing plane makes Update see a difference and rebuild. At the HangarPilots tutorial step,
	/// a fresh recruit pool is drawn.
	/// </summary>
	public void OnEnable() {
		plane = null;

		if (Tutorial.GetStep() == (int)eTutorial.HangarPilots) {
			InitPilotsToRecruit();
		}
	}

	/// <summary>
	/// If the info panel (the parent of the first skill description) is open, it is closed and the
	/// child scroll, found even while inactive, is shown again.
	/// </summary>
	public void OnDisable() {
		if (infoSkillsDescr[0].transform.parent.gameObject.activeSelf) {
			infoSkillsDescr[0].transform.parent.gameObject.SetActive(false);
			MUI_Scroll scroll = GetComponentInChildren<MUI_Scroll>(true);
			if (scroll != null) scroll.gameObject.SetActive(true);
		}
	}

	private int mode = 0;
	//0 - assign to plane
	//1 - train
	//2 - recruit

	public static Pilot pilotToTrain;

	public void Assign() {
		mode = 0;
	}

	public void Train() {
		mode = 1;
	}

	public void Recruit() {
		mode = 2;
		plane = null;
	}

	/// <summary>
	/// Modes 0 and 1 reopen the hangar or base window and close this menu; mode 2 goes back to
	/// training mode and rebuilds the list in place.
	/// </summary>
	public void GoBack() {
		if (mode == 0) hangarWindow.SetActive(true);
		if (mode == 1) baseWindow.SetActive(true);
		if (mode == 2) {
			mode = 1;
			UpdatePilotsList(true);
		} else gameObject.SetActive(false);
	}

	private GameObject[]	buttons;

	/// <summary>
	/// The chosen pilot is handed to the training window through the static pilotToTrain.
	/// </summary>
	public void StartTraining(Pilot p) {
		if (mode != 1) return;
		pilotToTrain = p;
		trainWindow.SetActive(true);
		gameObject.SetActive(false);
	}

	public void Update() {
		if (plane == PlayerPlanes.currentPlane) return;
		plane = PlayerPlanes.currentPlane;
		UpdatePilotsList(false);
	}

	/// <summary>
	/// Draws 4 to 6 recruits, filled from the last index down, each with skill index % 4; for
	/// example, with 6 recruits, slots 5 to 0 get skills 1, 0, 3, 2, 1, 0.
	/// </summary>
	public void InitPilotsToRecruit() {
		int amount = Random.Range(4,7);
		
		pilotsToRecruit = new Pilot[amount];

		while(amount-- > 0) {
			Pilot p = new Pilot();
			pilotsToRecruit[amount] = p;
			p.Init((ePilotSkill)(amount % 4));
		}
	}


	public static int seat = 0;

	/// <summary>
	/// Matching recruits become null slots, which the rebuild skips.
	/// </summary>
	public void RemovePilot(Pilot p) {
		for (int i = 0; i < pilotsToRecruit.Length; i++) {
			if (pilotsToRecruit[i] == p) pilotsToRecruit[i] = null;
		}
		UpdatePilotsList(true);
	}

	public void UpdatePilotsList(bool afterRecruit) {
		StartCoroutine(UpdateLater(afterRecruit));

	}

	private float showRecruitOffsetY;

	public IEnumerator UpdateLater(bool afterRecruit) {
		yield return null;
		// The recruit pool is created lazily for training and recruit modes.
		if (mode > 0 && pilotsToRecruit == null) InitPilotsToRecruit();

		if (buttons != null) {
			foreach (GameObject go in buttons) {
				if (go != null)	Destroy(go);
			}
		}

		// Old buttons are destroyed first, so with no current plane the list stays empty.
		if (plane == null) yield break;

		if (mode > 0) {
			// Slots are indexed by the player's pilot index, with recruits placed after them, so
			// slots of filtered-out pilots stay null.
			buttons = new GameObject[pilotsToRecruit.Length + Player.GetPilotsCount()];
		} else {
			buttons = new GameObject[Player.GetPilotsCount()];
		}

		// x alternates between -0.95 and 0.95, and y grows after each right-hand button:
		// (-0.95,0), (0.95,0), (-0.95,1) and so on.
		int y = 0;
		float x = -0.95f;

		int i = 0;
		Pilot pilot = null;
		// Three passes list pilots in base, then in planes, then wounded. In mode 0, pilots with
		// no skill for the plane's pilot type are left out.
		for (i = 0; i < Player.GetPilotsCount(); i++) {
			pilot = Player.GetPilot(i);
			if (mode == 0 && pilot.skills[PilotsInPlane.pilotType] < 1) continue;
			if (pilot.GetState() == ePilotState.inBase) {
				CreateButton(i, x, y, pilot);
				x *= -1f;
				if (x < 0) y++;
			}
		}

		for (i = 0; i < Player.GetPilotsCount(); i++) {
			pilot = Player.GetPilot(i);
			if (mode == 0 && pilot.skills[PilotsInPlane.pilotType] < 1) continue;
			if (pilot.GetState() == ePilotState.inPlane) {
				CreateButton(i, x, y, pilot);
				x *= -1f;
				if (x < 0) y++;
			}
		}

		for (i = 0; i < Player.GetPilotsCount(); i++) {
			pilot = Player.GetPilot(i);
			if (mode == 0 && pilot.skills[PilotsInPlane.pilotType] < 1) continue;
			if (pilot.GetState() == ePilotState.wounded) {
				CreateButton(i, x, y, pilot);
				x *= -1f;
				if (x < 0) y++;
			}
		}

		buttonShowRecruit.SetActive(false);
		showRecruitOffsetY = 0;

		int start = Player.GetPilotsCount();
		//создание кнопок для рекрутов
		if (mode > 0 && Tutorial.ShowPilots()) {
			for (i = 0; i < pilotsToRecruit.Length; i++) {
				pilot = pilotsToRecruit[i];
				if (pilot == null) continue;
				icon.SetActive(true);
				// The template is switched on only for cloning, so the clone starts active while
				// the template stays hidden.
				buttons[i+start] = Instantiate(icon, icon.transform.position+new Vector3(x*3.6f,-y*3.2f,0f)*MUI_data.scale, icon.transform.rotation) as GameObject;
				icon.SetActive(false);

				if (!buttonShowRecruit.activeSelf) {
					// The first recruit's row sets the scroll target, and buttonShowRecruit
					// appears only when a recruit is listed.
					showRecruitOffsetY = -y*3.2f;
					buttonShowRecruit.SetActive(true);
				}

				x *= -1f;
				if (x < 0) y++;

				// Local scale is saved and restored around reparenting, so the clone keeps its
				// template scale.
				Vector3 ls = buttons[i+start].transform.localScale;
				buttons[i+start].transform.parent = icon.transform.parent;
				buttons[i+start].transform.localScale = ls;

				buttons[i+start].SendMessage("SetParentWnd", this);
				if (pilot != null) buttons[i+start].SendMessage("SetMode", 2);
				if (pilot != null) buttons[i+start].SendMessage("SetPilot", pilot);
			}
		}


		// Every array slot beyond three adds 2.5 of height, null slots included; for example, 7
		// slots give size 10 and offset 5.
		float size = Mathf.Max(0, (buttons.Length - 3) * 2.5f);
		MUI_Scroll scroll = GetComponent<MUI_Scroll>();
		if (scroll == null) scroll = GetComponentInChildren<MUI_Scroll>();
		if (scroll != null) {
			scroll.SetSize(new Vector2(0, size));
			scroll.SetOffset(new Vector2(0, size/2f));
			scroll.ResetScroll();
		}
		if (afterRecruit && buttonShowRecruit.activeSelf) OnShowRecruits();
	}

	/// <summary>
	/// Stores the button at the pilot's own index and re-reads the pilot from Player.GetPilot(i).
	/// </summary>
	private void CreateButton(int i, float x, int y, Pilot pilot) {
		pilot = Player.GetPilot(i);
		icon.SetActive(true);
		buttons[i] =Instantiate(icon, icon.transform.position+new Vector3(x*3.6f,-y*3.2f,0f)*MUI_data.scale, icon.transform.rotation) as GameObject;
		icon.SetActive(false);
		Vector3 ls = buttons[i].transform.localScale;
		buttons[i].transform.parent = icon.transform.parent;
		buttons[i].transform.localScale = ls;
		buttons[i].SendMessage("SetParentWnd", this);
		if (pilot != null) buttons[i].SendMessage("SetMode", mode);
		if (pilot != null) buttons[i].SendMessage("SetPilot", pilot);
	}


	Pilot[] pilotsToRecruit;
	/// <summary>
	/// Toggles the view: within 0.5 of the recruit offset it scrolls back to the top, otherwise it
	/// scrolls down to the recruits.
	/// </summary>
	void	OnShowRecruits() {
		MUI_Scroll scroll = GetComponent<MUI_Scroll>();
		if (scroll == null) scroll = GetComponentInChildren<MUI_Scroll>();
		if (scroll != null) {
			if (Mathf.Abs(scroll.transform.localPosition.y - (-showRecruitOffsetY)) < 0.5f) {
				scroll.ScrollTo(0, 0);
			} else {
				scroll.ScrollTo(0, showRecruitOffsetY);
			}
		}
	}
}
