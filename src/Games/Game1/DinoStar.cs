/*
 * Switches Star between child 0 (reset) and child 1 (lit), and shows a number through Number's
 * child index.
 */
using UnityEngine;
using SelbeRio.Visual;

namespace Games.Game1
{
	public class DinoStar : MonoBehaviour {


		public ObjectSequence Number;

		public ObjectSequence Star;

		public void DoLight()
		{
			Star.setCurrentChildIndex(1);
		}

		public void SetNumber(int number)
		{
			Number.setCurrentChildIndex(number);
		}

		public void ResetStar()
		{
			Star.setCurrentChildIndex(0);
		}
			
	}

}
