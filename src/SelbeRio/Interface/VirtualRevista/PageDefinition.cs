/*
 * One entry of the revista: the page numbers it shows side by side, and the sprites the revista
 * caches for it (the double page and the close-up details). Its name in Resources is its page
 * numbers joined by "_", e.g. 4_5.
 */
using UnityEngine;

namespace SelbeRio.Interface.VirtualRevista
{
	[System.Serializable]
	public class PageDefinition
	{
		public int[] pageNumbers;
		public Sprite page;
		public Sprite[] detailSprites;
		public bool isActiveInCache;

		public override string ToString ()
		{
			return string.Join ("_", pageNumbers);
		}
	}
}
