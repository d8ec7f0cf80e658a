/// <summary>
/// Three radio events; enemyPlaneAcquired is 0 and the default value.
/// </summary>
public enum eRadio {
	enemyPlaneAcquired,
	targetAcquired,
	missionFailedDestroyed
}
