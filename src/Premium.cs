using System;
using System.Collections.Generic;
using UnityEngine;

//бустеры на время и жетоны игрока
public static class Premium {
	public static int rewardWithoutAdsRandomBoosterTimeMin = 60;
	public static int videoRewardRandomBoosterTimeMin = 30;
	public static DateTime[] boosterEnd = new DateTime[(int)eBooster.N];
	public static int[] tokens = new int[(int)eToken.N];

	/// <summary>
	/// A booster that is not running; N when all of them are.
	/// </summary>
	public static eBooster GetRandomBoosterType() {
		List<int> free = new List<int>();
		for (int i = 0; i < boosterEnd.Length; i++) {
			if (boosterEnd[i] <= DateTime.Now) free.Add(i);
		}
		if (free.Count == 0) return eBooster.N;
		return (eBooster)free[UnityEngine.Random.Range(0, free.Count)];
	}

	/// <summary>
	/// A token the player has none of; N when the player has every one.
	/// </summary>
	public static eToken GetRandomTokenType() {
		List<int> free = new List<int>();
		for (int i = 0; i < tokens.Length; i++) {
			if (tokens[i] == 0) free.Add(i);
		}
		if (free.Count == 0) return eToken.N;
		return (eToken)free[UnityEngine.Random.Range(0, free.Count)];
	}

	public static string GetBoosterName(int booster) {
		return Trl.Get("tBooster_" + (eBooster)booster);
	}

	public static string GetTokenName(int token, bool plural) {
		return Trl.GetFormat(plural ? "tTokenNamePlural" : "tTokenName", "" + (token + 1));
	}

	public static Material GetBoosterMaterial(int booster) {
		return Resources.Load("TOKENS/Booster") as Material;
	}

	public static Material GetTokenMaterial(int token) {
		return Resources.Load("TOKENS/Token") as Material;
	}

	public static void AddBooster(eBooster booster, int minutes) {
		DateTime from = boosterEnd[(int)booster] > DateTime.Now ? boosterEnd[(int)booster] : DateTime.Now;
		boosterEnd[(int)booster] = from.AddMinutes(minutes);
	}

	public static void AddToken(eToken token) {
		tokens[(int)token]++;
	}
}
