/*
 * The operations of a SimpleCalc, in the order of its operator characters + - * /.
 */
namespace MathUtil
{
	public enum MathOperation
	{
		ADDITION,
		SUBTRACTION,
		MULTIPLICATION,
		DIVISION
	}
}
