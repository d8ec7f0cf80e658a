//места в самолете; pilotType - навык места, которое сейчас назначается
public static class PilotsInPlane {
	public static int pilotType = (int)ePilotSkill.pilot;
}
