using UnityEngine;

//Инициирует маски слоя для облегчения работы функций ии
public class InitiateLayerMasks : MonoBehaviour {
	public void Awake() {
		AIPilot.groundLayerMask = LayerMask.GetMask("Ground");
		AIPilot.hullLayerMask = LayerMask.GetMask("Hull");
		// Combined mask lets a single raycast hit either hull or ground layers.
		AIPilot.hullGroundLayerMask = LayerMask.GetMask("Hull") | LayerMask.GetMask("Ground");
	}
}
