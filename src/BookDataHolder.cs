/*
 * Static fields that survive scene loads and carry the book position and chosen game; ResetData
 * clears them, using -1 for no book.
 */
using UnityEngine;

public class BookDataHolder{
	public static string lastSceneName;
	public static int lastBookIndex;
	public static int lastSavedPage = 0;
	public static string gameName;
	
	public static void ResetData(){
		lastSceneName = string.Empty;
		lastBookIndex = -1;
		lastSavedPage = 0;
		gameName = string.Empty;
	}
}
