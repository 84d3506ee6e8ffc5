/*
 * Gathers every S_Letter below it, searching again on each read.
 */
using SelbeRio.Visual;

public class S_ElementsGroup : ObjectSequence
{
	public S_Letter[] ElementGroupLetters { get { return GetComponentsInChildren<S_Letter> (); } }
}
