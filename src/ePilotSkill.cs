//навыки пилотов, они же типы мест в самолете
public enum ePilotSkill {
	pilot,
	gunner,
	bombardier,
	radioman
}
