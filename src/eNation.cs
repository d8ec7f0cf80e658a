/// <summary>
/// Four nations; as ints, usa is 0 through japan at 3.
/// </summary>
public enum eNation {
	usa,
	uk,
	germany,
	japan
}
