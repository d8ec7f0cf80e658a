/// <summary>
/// Three pilot states; inBase is 0 and the default value.
/// </summary>
public enum ePilotState {
	inBase,
	inPlane,
	wounded
}
