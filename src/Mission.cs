using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

//задание в сцене полета; конец задания возвращает на базу
public class Mission : MonoBehaviour {
	static Mission instance = null;
	bool gameOverPrepared = false;
	bool gameOver = false;

	//каждый самолет ангара вылетает своим самолетом полета, с прочностью из ангара
	public void Awake() {
		instance = this;
		foreach (PlayerPlane p in Player.planes) {
			GameObject go = (GameObject)Instantiate(p.flightPlane, p.flightPlane.transform.position, p.flightPlane.transform.rotation);
			go.GetComponent<PlaneBody>().playerPlane = p;
			go.GetComponent<Hull>().hp = p.hp;
			go.SetActive(true);
		}
	}

	//первый самолет берется, когда вся эскадрилья вошла в PlaneSteering (в своих Start)
	public IEnumerator Start() {
		yield return null;
		if (PlaneSteering.instance != null) PlaneSteering.instance.NextPlane(false);
	}

	public void OnDestroy() {
		if (instance == this) instance = null;
	}

	public static void PrepareGameOver() {
		if (instance == null || instance.gameOverPrepared) return;
		instance.gameOverPrepared = true;
		Message.Show(Trl.Get("tMissionFailed"));
	}

	public static void GameOver() {
		if (instance == null || instance.gameOver) return;
		instance.gameOver = true;
		Player.finishedMissions++;
		PlaneSteering.ApplyPlanesHP();
		Mechanic.ShowNoDamagedPlanesText();
		AdsManager.FinishedMission();
		SceneManager.LoadScene("Base");
	}
}
