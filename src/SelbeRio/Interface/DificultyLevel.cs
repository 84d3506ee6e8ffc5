/*
 * DificultyLevel holds the chosen difficulty as a static int, 0 by default, which
 * DificultySelector writes.
 */
using UnityEngine;

namespace SelbeRio.Interface
{
	public class DificultyLevel
	{
 		public static int SelectedDifficulty = 0;
	}
}
