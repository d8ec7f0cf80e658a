/*
 * Once at least five missions are finished, a start-up coroutine may have the mechanic offer to
 * buy part of the player's fuel for gold. It waits for any open message box, asks yes/no, and
 * applies the trade only if the player accepts.
 */
using UnityEngine;
using System.Collections;

//приставка к капсуле в доме механика, покупает у игрока топливо за золото.
public class FuelExchange : MonoBehaviour {
	public void Start() {
		StartCoroutine(StartYielded());
	}

	public IEnumerator StartYielded() {
		if (Player.finishedMissions < 5) yield break;
		yield return new WaitForSeconds(5f);

		while (MessageBox.IsOpen()) {
			yield return null;
		}

		// Random.Range(0, 4) returns 0 to 3, so the offer goes on in one start out of four.
		if (Random.Range(0, 4) > 0) yield break;

		if (Player.GetFuel() < 1500) yield break;

		int amount; 
		int gold;

		// The fuel tier sets the trade; for example, 4500 fuel falls to the 4000 tier and offers
		// 3000 fuel for 12 gold.
		if (Player.GetFuel() >= 6000) {
			amount = 5000;
			gold = 15;
		} else
		if (Player.GetFuel() >= 5000) {
			amount = 4000;
			gold = 14;
		} else 
		if (Player.GetFuel() >= 4000) {
			amount = 3000;
			gold = 12;
		} else 
		if (Player.GetFuel() >= 3000) {
			amount = 2000;
			gold = 9;
		} else 
		if (Player.GetFuel() >= 2000) {
			amount = 1000;
			gold = 5;
		} else {
			amount = 500;
			gold = 2;
		}

		MessageBox.ShowMechanicYesNo(Trl.GetFormat("t_MechanicSellFuelQuestion", "" + amount, "" + gold));

		while (MessageBox.IsOpen()) {
			yield return null;
		}

		if (MessageBox.yes) {
			Player.AddFuel(-amount);
			Player.AddGold(gold);
		}
	}
}
