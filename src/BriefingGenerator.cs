//текст брифинга текущего задания
public static class BriefingGenerator {
	/// <summary>
	/// Numbers are shown from 1, so campaign 0, mission 2 and location 0 read as 1, 3 and 1.
	/// </summary>
	public static string GetBriefing() {
		int campaign = MissionGenerator.campaignID;
		return Trl.GetFormat("tBriefingFormat", "" + (campaign + 1), "" + (MissionGenerator.missionID[campaign] + 1),
			"" + (MissionGenerator.locationID + 1));
	}
}
