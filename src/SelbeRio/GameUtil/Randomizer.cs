/*
 * Draws values without repeats over a range (max included) or over the indices of a collection,
 * by its randomRule. With autoReset a new round starts once every value is drawn.
 */
using System.Collections;
using SelbeRio.GameUtil.RandomizerRules;

namespace SelbeRio.GameUtil
{
	public class Randomizer
	{
		public RandomRule randomRule;
		private bool autoReset;

		public Randomizer(int min, int max, bool autoReset = false) : this(new RandomRule(), min, max, autoReset)
		{
		}

		public Randomizer(ICollection items, bool autoReset = false) : this(0, items.Count - 1, autoReset)
		{
		}

		private Randomizer(RandomRule rule, int min, int max, bool autoReset)
		{
			rule.setRange(min, max);
			this.randomRule = rule;
			this.autoReset = autoReset;
		}

		/// <summary>
		/// Draws a value and blocks it; autoReset starts a new round for this draw when none is left.
		/// </summary>
		public int getRandom(bool autoReset = false)
		{
			return randomRule.draw(this.autoReset || autoReset);
		}

		public static Randomizer CreateRandomizer<R>(int min, int max, bool autoReset = false) where R : RandomRule, new()
		{
			return new Randomizer(new R(), min, max, autoReset);
		}

		public static Randomizer CreateRandomizer<R>(ICollection items, bool autoReset = false) where R : RandomRule, new()
		{
			return CreateRandomizer<R>(0, items.Count - 1, autoReset);
		}
	}
}
