/*
 * Egg sequence with number, letter and shape sub-sequences; selected mirrors whether the border
 * object is active, which ShowBorder and HideBorder set.
 */
using UnityEngine;
using SelbeRio.Visual;

namespace Games.Game2
{
	public class DinoEgg : ObjectSequence
	{
		public ObjectSequence Number, Letter, Shape;
		public GameObject border;
		public bool isGoodEgg;

		public bool selected
		{
			get
			{
				return border.activeSelf;
			}
		}
		public ObjectSequence tempSelected
		{
			get{
				return CurrentChild.GetComponent<ObjectSequence>();
			}
		}

		public void ShowBorder()
		{
			border.SetActive (true);
		}

		public void HideBorder()
		{
			border.SetActive (false);
		}
	}
}
