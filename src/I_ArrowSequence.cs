/*
 * Exposes the ObjectSequence child index as an int property; writes go through
 * setCurrentChildIndex.
 */
using SelbeRio.Visual;

public class I_ArrowSequence : ObjectSequence
{
	public int _currentChildIndex { 
		get {return (int)CurrentChildIndex;} 
		set { setCurrentChildIndex(value);}
	}
}
