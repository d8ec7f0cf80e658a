using UnityEngine;

//самолет, выбранный в ангаре
public static class PlayerPlanes {
	public static GameObject currentPlane = null;
}
