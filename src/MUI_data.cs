/*
 * Reads settings from ObscuredPrefs under keys built from the enum names.
 */
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;

//сохраненные настройки игрока
public static class MUI_data {
	public static float scale = 1f;

	public static bool Get(eCheck check) {
		return ObscuredPrefs.GetInt("Check_" + check, 0) != 0;
	}

	public static float GetFloat(eSlider slider) {
		float value;
		// The value is parsed with the invariant culture, so the decimal point is '.'. Text that
		// doesn't parse gives 0.5.
		if (float.TryParse(ObscuredPrefs.GetString("Slider_" + slider), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return value;
		return 0.5f;
	}
}
