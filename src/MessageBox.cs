/*
 * A single static instance shows one message at a time. Callers open it through the static
 * helpers, poll IsOpen and read the static yes flag once it closes. ShowP resets yes, picks the
 * portrait and buttons, and fits the background to the text; on close, the base menu colors are
 * restored and the radio stops.
 */
using UnityEngine;

//Окно для сообщений

public class MessageBox : MonoBehaviour {
	public TextMesh tm;
	public Transform bkg;
	public Transform anchorL;
	public static bool yes;
	public	GameObject[]	portraits;
	public	GameObject[]	buttons;

	public static MessageBox	instance = null;

	public void Awake() {
		instance = this;
		gameObject.SetActive(false);

		// The format is set on buttons[4], the purchase button.
		IAP_click_Purchase iap = buttons[4].GetComponent<IAP_click_Purchase>();
		if (iap == null) iap = buttons[4].GetComponentInChildren<IAP_click_Purchase>();
		if (iap != null) iap.nameTextFormat = "tIAPGoldNameAddFormat";
	}

	public void OnDisable() {
		BaseMenu.RestoreColorSet();
		Radio.Stop();
	}

	public static bool IsOpen() {
		if (instance == null) return false;
		return instance.gameObject.activeSelf;
	}

	public static void Show(string t) {
		// Portrait index: 0 in ShowNurse, 1 in the mechanic helpers, nation plus 2 for the
		// player-side ones.
		instance.ShowP(t, Player.GetNation() + 2, false, false);
	}

	public static void ShowYesNo(string t) {
		instance.ShowP(t, Player.GetNation() + 2, true, false);
	}

	public static void ShowNurse(string t) {
		instance.ShowP(t, 0, false, false);
	}

	public static void ShowMechanic(string t) {
		instance.ShowP(t, 1, false, false);
	}

	public static void ShowMechanicYesNo(string t) {
		instance.ShowP(t, 1, true, false);
	}

	public static void ShowGoldInApp() {
		ShowGoldInApp(Trl.Get("tNoGoldWarning"));
	}
	public static void ShowGoldInApp(string t) {
		instance.ShowP(t, Player.GetNation() + 2, false, true);
	}

	public void Yes() {
		yes = true;
	}

	void ShowP(string t, int p, bool question, bool goldInApp) {
		// Button sets: 0 for a plain message, 1 and 4 for the gold offer, 2 and 3 for a question.
		// Without IAP, the gold offer falls back to the plain set.
		if (!Platform.useIAP) goldInApp = false;
		buttons[0].SetActive(!question && !goldInApp);
		buttons[1].SetActive(!question && goldInApp);
		buttons[2].SetActive(question);
		buttons[3].SetActive(question);
		buttons[4].SetActive(goldInApp);

		yes = false;
		ColorSetup.Set(8);
		foreach (GameObject go in portraits) go.SetActive(false);
		portraits[p].SetActive(true);
		tm.text = t + "\n\n";
		gameObject.SetActive(true);
		tm.gameObject.SendMessage("SetWidth", (anchorL.position.x - tm.transform.position.x) / MUI_data.scale);

		tm.gameObject.SendMessage("TextChanged");

		float bkgHeight = tm.GetComponent<Renderer>().bounds.size.y;
		bkgHeight /= MUI_data.scale;
		Vector3 level = bkg.localPosition;
		level.y = bkgHeight - 4.9f;
		bkg.localPosition = level;
	}

	/// <summary>
	/// After a purchase, a Click message goes to buttons[1].
	/// </summary>
	void OnPurchasedIAP(IAP_click_Purchase purchase) {
		buttons[1].SendMessage("Click");
	}
}
