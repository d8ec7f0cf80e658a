//текущий набор цветов интерфейса
public static class ColorSetup {
	public static int current = 0;

	public static void Set(int set) {
		current = set;
	}
}
