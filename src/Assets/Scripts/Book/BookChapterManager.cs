/*
 * Serializable record holding a start page, an end page and a page index.
 */
using UnityEngine;

namespace Assets.Scripts.Book{
	[System.Serializable]
	public class BookChapterManager {
		public int pageStartFrom;
		public int pageEndTo;
		public int pageIndex;
	}
}
