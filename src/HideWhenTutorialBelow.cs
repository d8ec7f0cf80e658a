using UnityEngine;

//Убирает объект при запуске, если текущий шаг меньше  заданного в step
public class HideWhenTutorialBelow : MonoBehaviour {
	public eTutorial	step;
	public void Awake() {
		// Destroyed in Awake, so nothing else on the object runs while the tutorial is below step.
		if (Tutorial.GetStep() < (int)step) {
			Destroy(gameObject);
		}
	}
}
