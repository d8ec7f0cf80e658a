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
		return (eBooster)RandomFree(boosterEnd.Length, i => boosterEnd[i] <= DateTime.Now);
	}

	/// <summary>
	/// A token the player has none of; N when the player has every one.
	/// </summary>
	public static eToken GetRandomTokenType() {
		return (eToken)RandomFree(tokens.Length, i => tokens[i] == 0);
	}

	/// <summary>
	/// A random one of the indexes below count that are free; count when none is.
	/// </summary>
	static int RandomFree(int count, Predicate<int> isFree) {
		List<int> free = new List<int>();
		for (int i = 0; i < count; i++) {
			if (isFree(i)) free.Add(i);
		}
		if (free.Count == 0) return count;
		return free[UnityEngine.Random.Range(0, free.Count)];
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
