/*
 * The kinds of MathKeyboard keys. The special keys come first, in the order of the keyboard's
 * specialKeys array (a key's index there is its kind); NUMBER is a digit key.
 */
namespace MathUtil
{
	public enum MathKeyType
	{
		DELETE,
		ADD,
		SUBTRACT,
		MULTIPLY,
		DIVIDE,
		EQUAL,
		NUMBER
	}
}
