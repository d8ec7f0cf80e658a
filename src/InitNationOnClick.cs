/*
 * On click, stores the chosen nation and initializes achievements.
 */
using UnityEngine;


public class InitNationOnClick : MonoBehaviour {
	public	eNation	nation;

	public	void	Click() {
		Player.SetNation((int) nation);
		Achievements.Init_FromInitNationOnClick();
	}
}
