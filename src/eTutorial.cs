//шаги обучения по порядку
public enum eTutorial {
	Start,
	Hangar,
	HangarPilots,
	Briefing,
	FirstMission,
	Base,
	Finished
}
