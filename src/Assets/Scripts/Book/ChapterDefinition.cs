/*
 * Serializable description of one page, loaded from JSON: game and worksheet file names, an
 * optional documentary name, and flags derived from them. hasGame and hasWorksheets are true only
 * when their array holds at least one non-empty string; a null or empty array gives false.
 */
using UnityEngine;

namespace Assets.Scripts.Book{
	[System.Serializable]
	public class ChapterDefinition{
		[SerializeField]
		public int pageIndex;
		public int[] introSpriteIndex;
		public string[] games;
		public string[] workSheets;
		public string documentaryName;
		public bool isChapter;

		public bool hasDocumentary{
			get {return !string.IsNullOrEmpty(documentaryName);}
		}

		public bool hasGame{
			get {return checkArray(ref games);}
		}

		public bool hasWorksheets{
			get {return checkArray(ref workSheets);}
		}

		private bool checkArray(ref string[] array){
			if(array == null){
				return false;
			}
			
			if(array.Length == 0){
				return false;
			}
			
			foreach(string s in array){
				if(!string.IsNullOrEmpty(s)){
					return true;
				}
			}
			
			return false;
		}

	}
}
