/*
 * Loads key=value translations for the saved language and looks keys up in them. Strings()
 * rebuilds its dictionary whenever the saved language differs from the loaded one, so lookups
 * follow a language change at once. If neither text asset exists the dictionary stays empty, and
 * Get then returns every key unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

//переводы: строки key=value из Resources/Trl_<язык>.txt, английские при отсутствии языка
public static class Trl {
	static Dictionary<string, string> strings = null;
	static string loadedLanguage = string.Empty;

	public static string GetLanguage() {
		return ObscuredPrefs.GetString("Language", "EN");
	}

	static Dictionary<string, string> Strings() {
		if (strings != null && loadedLanguage == GetLanguage()) return strings;
		loadedLanguage = GetLanguage();
		strings = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("Trl_" + loadedLanguage) as TextAsset;
		if (asset == null) asset = Resources.Load("Trl_EN") as TextAsset;
		if (asset == null) return strings;
		foreach (string line in asset.text.Split('\n')) {
			int i = line.IndexOf('=');
			// Lines starting with # or with no key before '=' are skipped; a repeated key keeps
			// its last value.
			if (i <= 0 || line.StartsWith("#")) continue;
			strings[line.Substring(0, i).Trim()] = line.Substring(i + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
		return strings;
	}

	public static bool Has(string key) {
		return Strings().ContainsKey(key);
	}

	public static string Get(string key) {
		string s;
		if (Strings().TryGetValue(key, out s)) return s;
		return key;
	}

	public static string GetFormat(string key, params string[] args) {
		return string.Format(Get(key), args);
	}
}
