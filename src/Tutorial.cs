/*
 * Reads the saved tutorial step; a stage counts as reached once the step is at or past its enum
 * value.
 */
using CodeStage.AntiCheat.ObscuredTypes;

//шаг обучения хранится в сохранении игрока
public static class Tutorial {
	public static int GetStep() {
		return ObscuredPrefs.GetInt("TutorialStep", 0);
	}

	public static bool IsFinished() {
		return GetStep() >= (int)eTutorial.Finished;
	}

	public static bool ShowPilots() {
		return GetStep() >= (int)eTutorial.HangarPilots;
	}
}
