using UnityEngine;

//окно описания жетона (или бустера, если booster)
public class TokenWindow : MonoBehaviour {
	public static bool videoRewardInfo = false;
	public TextMesh text;
	public bool booster = false;

	public void OnEnable() {
		text.text = booster ? Premium.GetBoosterName((int)Tokens.booster) : Premium.GetTokenName((int)Tokens.token, false);
		// Opened from a video reward, the window also says how the token is won.
		if (videoRewardInfo) text.text += "\n" + Trl.Get("tTokenVideoRewardInfo");
		videoRewardInfo = false;
		text.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}
}
