/*
 * An inclusive range of whole numbers, min to max.
 */
using System;

namespace MathUtil
{
	[Serializable]
	public struct NumberRange
	{
		public int min;
		public int max;

		public NumberRange(int min, int max)
		{
			this.min = min;
			this.max = max;
		}

		public bool verify(int value)
		{
			return value >= min && value <= max;
		}
	}
}
