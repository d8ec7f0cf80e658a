//бустер и жетон, показываемые в окнах описания
public static class Tokens {
	public static eBooster booster = eBooster.N;
	public static eToken token = eToken.N;
}
