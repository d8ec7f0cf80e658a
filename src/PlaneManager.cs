using System.Collections.Generic;
using UnityEngine;

//все самолеты в сцене
public static class PlaneManager {
	public static List<PlaneBody> planes = new List<PlaneBody>();

	/// <summary>
	/// Another living plane within dist straight ahead of the plane, or null.
	/// </summary>
	public static PlaneBody GetPlaneInFront(PlaneBody plane, float dist) {
		foreach (PlaneBody p in planes) {
			if (p == plane || !p.IsAlive()) continue;
			Vector3 v = p.transform.position - plane.transform.position;
			float d = v.magnitude;
			if (d < dist && d > 0.01f && Vector3.Dot(v / d, plane.transform.forward) > 0.9f) return p;
		}
		return null;
	}
}
