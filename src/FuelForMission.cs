using UnityEngine;

//включить на вывод в спецтекст количество лимита топлива для самолетов
public class FuelForMission : MonoBehaviour {
	public void OnEnable() {
		// Shows the fuel needed for the planes, the same figure the briefing checks against stock.
		GetComponent<TextMesh>().text = "" + Player.GetFuelAmountForPlanes();
	}
}
