/*
 * On enable, shows nation, finished missions, campaign, mission, location and country IDs as one
 * tagged line.
 */
using UnityEngine;

public class MissionCode : MonoBehaviour {
	void OnEnable() {
		string s = "N"+Player.GetNation()
			+" FM"+Player.finishedMissions
			+" C"+MissionGenerator.campaignID
			+" M"+MissionGenerator.missionID[MissionGenerator.campaignID]
			+" L"+MissionGenerator.locationID
			+" K"+MissionGenerator.countryID;
		GetComponent<TextMesh>().text = s;
	}
}
