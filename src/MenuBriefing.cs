/*
 * On enable, the briefing menu hides its payment window and refuses to open when the planes need
 * less than 1 fuel or the player holds less fuel than they need. Otherwise it shows the generated
 * briefing, waits for it to close, and reveals the window.
 */
using UnityEngine;
using System.Collections;

//при появлении меню брифинга, выводит брифинг, а после него активирует окошко с платой за задание
public class MenuBriefing : MonoBehaviour {
	public GameObject windowShow;
	public TextMesh  textTokens;

	public void OnEnable() {
		windowShow.SetActive(false);

		if (Player.GetFuelAmountForPlanes() < 1) {
			Radio.MessageBase("NoPlanesForFly");
			MessageBox.Show(Trl.Get("t_NoPlanesForFly"));
			gameObject.SetActive(false);
			return;
		}

		// Shortfall: if the planes need 3000 and the player has 2200, the warning shows 800.
		int fuel = Player.GetFuelAmountForPlanes() - Player.GetFuel();
		if (fuel > 0) {
			Radio.MessageBase("NoFuelForPlanes");
			MessageBox.Show(Trl.GetFormat("t_NoFuelForPlanes", ""+fuel));
			gameObject.SetActive(false);
			return;
		}

		StartCoroutine(StartBriefing());
	}

	public	IEnumerator	StartBriefing() {
		string briefing = BriefingGenerator.GetBriefing();
		// An empty briefing skips straight to the window.
		if (briefing != string.Empty) {
			MessageBox.Show(briefing);

			while (MessageBox.IsOpen()) {
				yield return null;
			}
		}
		windowShow.SetActive(true);

		if (Platform.paidGame) {
			textTokens.text = Trl.Get("tMissionTokens_paid");
			textTokens.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
		}
	} 
}
