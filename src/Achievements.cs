/*
 * Loads the current nation's unlocked achievement names from prefs into a static list, replacing
 * the earlier list.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

//достижения, свои у каждой нации
public static class Achievements {
	public static int nation = -1;
	public static List<string> unlocked = new List<string>();

	public static void Init_FromInitNationOnClick() {
		nation = Player.GetNation();
		unlocked = new List<string>();
		// The stored string is split on ';', and empty pieces are skipped; for example "a;;b;"
		// gives a and b.
		foreach (string a in ObscuredPrefs.GetString("Achievements_" + nation).Split(';')) {
			if (a.Length > 0) unlocked.Add(a);
		}
	}
}
