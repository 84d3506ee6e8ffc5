/*
 * The outcome a game hands to die: WIN is 1, the state die treats as won; LOOSE is 0.
 */
public enum ResultType
{
	LOOSE = 0,
	WIN = 1
}
