//ползунки настроек игрока
public enum eSlider {
	tilt
}
