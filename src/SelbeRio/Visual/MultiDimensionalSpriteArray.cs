/*
 * Concrete, serializable MultiDimensionalArray of ObjectSequence that passes size to the base
 * constructor.
 */
using System;
using SelbeRio.Common;

namespace SelbeRio.Visual
{
	[Serializable]
	public class MultiDimensionalSpriteArray : MultiDimensionalArray<ObjectSequence> {
		public MultiDimensionalSpriteArray(int size) : base(size) {

		}
	}
}
