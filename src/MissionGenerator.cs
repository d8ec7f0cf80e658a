//текущее задание: кампания, номер задания в каждой кампании, место и страна
public static class MissionGenerator {
	public static int campaignID = 0;
	public static int[] missionID = new int[4];
	public static int locationID = 0;
	public static int countryID = 0;
}
