/*
 * The rule a Randomizer draws by: every value of min..max (max included) is drawn once, each draw
 * blocks its value. When none is left, an auto-resetting draw starts a new round; any other draw
 * returns any value of the range, repeats allowed, until Reset is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRio.GameUtil.RandomizerRules
{
	public class RandomRule
	{
		private int min;
		private int max;
		private List<int> blocks = new List<int>();
		private int lastBlock;

		internal void setRange(int min, int max)
		{
			this.min = min;
			this.max = max;
		}

		/// <summary>
		/// The value the last draw returned (0 before the first draw, as GardenFlower reads it then).
		/// </summary>
		public int getLastBlock()
		{
			return lastBlock;
		}

		public bool hasNumbersLeft()
		{
			return getNumbersLeft() > 0;
		}

		public int getNumbersLeft()
		{
			return getNumbers().Count;
		}

		public void addBlock(int value)
		{
			if (!blocks.Contains(value))
				blocks.Add(value);
		}

		public void removeBlock(int value)
		{
			blocks.Remove(value);
		}

		/// <summary>
		/// Clears every block, the ones added by addBlock too.
		/// </summary>
		public void Reset()
		{
			blocks.Clear();
		}

		internal virtual int draw(bool autoReset)
		{
			if (autoReset && !hasNumbersLeft())
				Reset();
			List<int> left = getNumbers();
			lastBlock = left.Count > 0 ? left[Random.Range(0, left.Count)] : Random.Range(min, max + 1);
			addBlock(lastBlock);
			return lastBlock;
		}

		/// <summary>
		/// The values of the range that are not blocked.
		/// </summary>
		private List<int> getNumbers()
		{
			List<int> left = new List<int>();
			for (int i = min; i <= max; i++)
			{
				if (!blocks.Contains(i))
					left.Add(i);
			}
			return left;
		}
	}
}
