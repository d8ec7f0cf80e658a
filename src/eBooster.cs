//бустеры на время; N - нет бустера
public enum eBooster {
	experience,
	gold,
	fuel,
	repair,
	armor,
	firepower,
	speed,
	ammo,
	N
}
