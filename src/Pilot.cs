/*
 * Init gives one skill a random level from 1 to 3, with the other skills at 0, and a name numbered
 * by a counter shared by all pilots.
 */
using System;
using UnityEngine;

//пилот: навыки по ePilotSkill
public class Pilot {
	public string name = string.Empty;
	public int[] skills = new int[4];
	public bool wounded = false;

	static int recruited = 0;

	public void Init(ePilotSkill skill) {
		skills = new int[4];
		skills[(int)skill] = UnityEngine.Random.Range(1, 4);
		name = Trl.GetFormat("tRecruitName", "" + (++recruited));
	}

	public ePilotState GetState() {
		// A wounded pilot reports wounded even while sitting in a plane.
		if (wounded) return ePilotState.wounded;
		foreach (PlayerPlane plane in Player.planes) {
			// Seats are compared by reference, so only this exact pilot object counts.
			if (plane != null && Array.IndexOf(plane.pilots, this) >= 0) return ePilotState.inPlane;
		}
		return ePilotState.inBase;
	}
}
