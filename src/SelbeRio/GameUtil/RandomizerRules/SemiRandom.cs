/*
 * A rule that never runs out: once every value is drawn a new round starts by itself, whatever
 * the draw asks, so values come in shuffled rounds.
 */
namespace SelbeRio.GameUtil.RandomizerRules
{
	public class SemiRandom : RandomRule
	{
		internal override int draw(bool autoReset)
		{
			return base.draw(true);
		}
	}
}
