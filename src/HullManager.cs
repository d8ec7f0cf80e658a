using UnityEngine;

public static class HullManager {
	/// <summary>
	/// The living enemy hull within maxDist of the player's plane that lies nearest the middle of
	/// the view; null when none is ahead.
	/// </summary>
	public static Hull GetEnemyNearScreenCenter(float maxDist) {
		PlaneBody plane = PlaneSteering.GetPlane();
		if (plane == null) return null;
		Transform view = PlaneCamera.t != null ? PlaneCamera.t : plane.transform;
		Hull best = null;
		float bestDot = 0;
		foreach (Hull h in Hull.all) {
			if (h.GetHP() <= 0 || PlaneSteering.IsPlayer(h)) continue;
			Vector3 v = h.transform.position - plane.transform.position;
			float dist = v.magnitude;
			if (dist > maxDist || dist < 0.01f) continue;
			float dot = Vector3.Dot(v / dist, view.forward);
			if (dot > bestDot) {
				best = h;
				bestDot = dot;
			}
		}
		return best;
	}
}
