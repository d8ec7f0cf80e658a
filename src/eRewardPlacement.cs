//типы наград за просмотр рекламы
public enum eRewardPlacement {
	selectDefault,
	randomBooster,
	randomToken,
	randomGold,
	randomMixed
}
