/*
 * A cell's place in a GridRepGenereic: its row and column. Two points are equal when both match.
 */
using System;

namespace SelbeRio.GameUtil
{
	[Serializable]
	public class GridPoint
	{
		public int row;
		public int col;

		public override bool Equals(object obj)
		{
			GridPoint other = obj as GridPoint;
			return other != null && other.row == row && other.col == col;
		}

		public override int GetHashCode()
		{
			return row * 31 + col;
		}
	}
}
