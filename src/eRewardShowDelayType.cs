//задержка между показами рекламы, своя у каждого места в меню
public enum eRewardShowDelayType {
	menu,
	hangar,
	shop
}
