/*
 * All of this is static state shared by every scene: the player's planes, pilots, resources and
 * purchase records.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;

//игрок: самолеты, пилоты, топливо, золото, опыт
public static class Player {
	public static int finishedMissions = 0;
	public static List<PlayerPlane> planes = new List<PlayerPlane>();
	public static List<Pilot> pilots = new List<Pilot>();
	public static int expForNotDamagedPlanes = 50;
	public static int gold = 0;
	public static int fuel = 0;
	public static int exp = 0;
	public static int nation = 0;
	public static List<string> inAppPurchases = new List<string>();
	public static List<int> usedFreeBonusItems = new List<int>();

	public static int GetNation() {
		return nation;
	}

	public static void SetNation(int n) {
		nation = n;
	}

	public static int GetFuel() {
		return fuel;
	}

	public static void AddFuel(int amount) {
		fuel += amount;
	}

	public static void AddGold(int amount) {
		gold += amount;
	}

	public static void AddExp(int amount) {
		exp += amount;
	}

	/// <summary>
	/// Fuel for one mission of every plane that has a pilot; 0 when no plane can fly.
	/// </summary>
	public static int GetFuelAmountForPlanes() {
		// Only planes with a pilot in seat 0 count. For example, two planes of 300 fuel, one of
		// them with a pilot, give 300.
		int result = 0;
		foreach (PlayerPlane plane in planes) {
			if (plane != null && plane.pilots[0] != null) result += plane.fuel;
		}
		return result;
	}

	public static Pilot GetPilot(int i) {
		// The index must lie below GetPilotsCount.
		return pilots[i];
	}

	public static int GetPilotsCount() {
		return pilots.Count;
	}

	public static void AddPilot(Pilot p) {
		pilots.Add(p);
	}

	public static int GetPlanesCount() {
		return planes.Count;
	}

	public static bool HaveAnyInAppPurchases() {
		return inAppPurchases.Count > 0;
	}

	public static void AddInAppPurchaseLog(string sku) {
		inAppPurchases.Add(sku);
	}

	public static bool HaveUsedFreeBonusItem(int id) {
		return usedFreeBonusItems.Contains(id);
	}

	public static void SetUsedFreeBonusItem(int id) {
		// Each id is stored only once.
		if (!usedFreeBonusItems.Contains(id)) usedFreeBonusItems.Add(id);
	}

	public static bool IsInBase() {
		// True only while the active scene is the one named "Base".
		return SceneManager.GetActiveScene().name == "Base";
	}
}
