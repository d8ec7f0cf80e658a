/*
 * Start downloads config.txt from serverUrl once. The address goes through the secure-protocol and
 * WebGL-proxy helpers first. On a download error it logs and stops, keeping any earlier values and
 * running no callbacks. On success it replaces the static key/value list and then runs every
 * registered callback. The static getters read that shared list, so before the first successful
 * download they all report nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Remote config: config.txt downloaded from serverUrl at start, one key=value a line; a key may
/// repeat to hold several values. The registered callbacks run after each download.
/// </summary>
public class GameConfig : MonoBehaviour {
	public static GameConfig instance = null;
	public string serverUrl = string.Empty;

	static List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
	static List<Action> callbacks = new List<Action>();

	public void Awake() {
		instance = this;
	}

	public void OnDestroy() {
		if (instance == this) instance = null;
	}

	public IEnumerator Start() {
		WWW req = new WWW(CloudSave_Utils.GetWebGLUrlProxy(CloudSave_Utils.GetUrlWithSecureProtocol(serverUrl) + "/config.txt"));
		yield return req;

		if (!string.IsNullOrEmpty(req.error)) {
			Debug.Log("Downloading config from " + serverUrl + " failed: " + req.error);
			yield break;
		}

		// Values from an earlier download are dropped only after this one succeeded.
		values.Clear();
		foreach (string line in req.text.Split('\n')) {
			int i = line.IndexOf('=');
			// A line with no '=' or one starting with '=' (i is -1 or 0), and a line starting with
			// '#', is skipped; Trim also removes a trailing '\r'. For example, "ads = 1" gives key
			// "ads" and value "1".
			if (i <= 0 || line.StartsWith("#")) continue;
			values.Add(new KeyValuePair<string, string>(line.Substring(0, i).Trim(), line.Substring(i + 1).Trim()));
		}

		// The loop runs over a copy, so a callback may unregister itself without breaking it.
		foreach (Action callback in callbacks.ToArray()) callback();
	}

	public static bool HaveConfigValue(string name) {
		return values.Exists(v => v.Key == name);
	}

	/// <summary>
	/// With a repeated key only the first value counts; use GetConfigValues for all of them.
	/// </summary>
	public static string GetConfigValue(string name) {
		foreach (KeyValuePair<string, string> v in values) {
			if (v.Key == name) return v.Value;
		}
		return string.Empty;
	}

	public static string[] GetConfigValues(string name) {
		return values.FindAll(v => v.Key == name).ConvertAll(v => v.Value).ToArray();
	}

	/// <summary>
	/// TryParse leaves 0 when the key is missing or the value is not a whole number.
	/// </summary>
	public static int GetConfigValueAsInt(string name) {
		int result;
		int.TryParse(GetConfigValue(name), out result);
		return result;
	}

	public static bool GetConfigValueAsBool(string name) {
		string v = GetConfigValue(name);
		// Only "1" and "true" in any case count as true, so a missing key is false.
		return v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase);
	}

	public static void RegisterConfigValuesDownloadedCallback(Action callback) {
		// The same delegate is never registered twice.
		if (!callbacks.Contains(callback)) callbacks.Add(callback);
	}

	public static void UnregisterConfigValuesDownloadedCallback(Action callback) {
		callbacks.Remove(callback);
	}
}
