using UnityEngine;
using UnityEngine.SceneManagement;

//задание в сцене полета; конец задания возвращает на базу
public class Mission : MonoBehaviour {
	static Mission instance = null;
	bool gameOverPrepared = false;
	bool gameOver = false;

	public void Awake() {
		instance = this;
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
		PlaneSteering.ApplyPlanesHP();
		Mechanic.ShowNoDamagedPlanesText();
		AdsManager.FinishedMission();
		SceneManager.LoadScene("Base");
	}
}
