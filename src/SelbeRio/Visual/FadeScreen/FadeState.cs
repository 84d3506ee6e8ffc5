/*
 * States of a FadeScreen. The covered moment has several names, all one value, so that every
 * handler hears it whichever name it compares with.
 */
namespace SelbeRio.Visual.FadeScreen{
	public enum FadeState {
		INVISIBLE = 0,
		VISIBLE = 1,
		FULLY_VISIBLE = VISIBLE,
		OUT = VISIBLE,
		SHOW_OBJECT = VISIBLE,
		TRANSPARENCY_MAX = VISIBLE
	}
}
