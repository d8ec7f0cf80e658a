/*
 * After the tutorial, a start-up coroutine waits three seconds and then for any open message box.
 * It then has the mechanic report by radio and message box whether one plane, several planes or no
 * planes are damaged.
 */
using UnityEngine;
using System.Collections;

//механик в домике механика. при запуске игры оценивает самолет
public class Mechanic : MonoBehaviour {
	public void Start() {
		StartCoroutine(StartYielded());
	}

	/// <summary>
	/// Set by ShowNoDamagedPlanesText and cleared once any report is shown, so the all-OK report
	/// needs a fresh return; the damage reports do not check it.
	/// </summary>
	private	static	bool	missionFinished = false;

	//вызывается после возвращения самолета с миссии.
	public static void ShowNoDamagedPlanesText() {
		missionFinished = true;
	}

	public IEnumerator StartYielded() {
		if (!Tutorial.IsFinished()) yield break;
		yield return new WaitForSeconds(3f);

		while (MessageBox.IsOpen()) {
			yield return null;
		}

		int count = GetDamagedPlanesCount();
		if (count < 1) {
			if (!missionFinished) yield break; //покажемся, только если только что вернулись с заказа
			Radio.Stop();
			Radio.MessageBase("MechanicAllPlanesOK");
			MessageBox.ShowMechanic(Trl.Get("t_MechanicAllPlanesOK"));
		} else 
		if (count == 1) {
			Radio.Stop();
			Radio.MessageBase("MechanicPlaneDamaged");
			MessageBox.ShowMechanic(Trl.Get("t_MechanicPlaneDamaged"));
		} else {
			Radio.Stop();
			Radio.MessageBase("MechanicPlanesDamaged");
			MessageBox.ShowMechanic(Trl.Get("t_MechanicPlanesDamaged"));
		}
		
		missionFinished = false;
	}

	public static int GetDamagedPlanesCount() {
		int result = 0;
		// Null slots in Player.planes are skipped.
		foreach (PlayerPlane plane in Player.planes) {
			if (plane == null) continue;
			if (plane.IsDamaged()) result++;
		}
		return result;
	}
}
