//флажки настроек игрока
public enum eCheck {
	lowRes,
	flyJoystick,
	flyNoAimHelp,
	flyAutoFire,
	flyInvertControls
}
