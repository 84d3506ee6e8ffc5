/*
 * A grid of cells edited in the Inspector as rows (grid[row][col], row 0 on top), with the
 * neighbour queries of a GridPoint. A query outside the grid gives null.
 */
using System.Collections.Generic;
using UnityEngine;
using SelbeRio.Common;

namespace SelbeRio.GameUtil
{
	public class GridRepGenereic<T, TArr> : MonoBehaviour where TArr : MultiDimensionalArray<T>
	{
		public TArr[] grid;

		public TArr this[int row]
		{
			get { return grid[row]; }
		}

		public int Length
		{
			get { return grid.Length; }
		}

		public int cols
		{
			// Reads only row 0's length, so a grid whose rows differ in length reports row 0's
			// count; an empty grid gives 0.
			get { return grid.Length > 0 ? grid[0].elements.Length : 0; }
		}

		public IEnumerator<T> GetEnumerator()
		{
			foreach (TArr row in grid)
			{
				foreach (T cell in row.elements)
					yield return cell;
			}
		}

		public T getChild(GridPoint p)
		{
			return getAt(p.row, p.col);
		}

		public T getAbove(GridPoint p)
		{
			return getAt(p.row - 1, p.col);
		}

		public T getBelow(GridPoint p)
		{
			return getAt(p.row + 1, p.col);
		}

		public T getToLeft(GridPoint p)
		{
			return getAt(p.row, p.col - 1);
		}

		public T getToRight(GridPoint p)
		{
			return getAt(p.row, p.col + 1);
		}

		public bool hasBelow(GridPoint p)
		{
			return isInside(p.row + 1, p.col);
		}

		public GridPoint[] getNeighbors(GridPoint p, bool diagonals)
		{
			List<GridPoint> neighbors = new List<GridPoint>();
			// Scans the 3x3 block around p and skips p itself. With diagonals off, (1,1) gives
			// (0,1), (1,0), (1,2), (2,1), in that order.
			for (int row = p.row - 1; row <= p.row + 1; row++)
			{
				for (int col = p.col - 1; col <= p.col + 1; col++)
				{
					bool isDiagonal = row != p.row && col != p.col;
					if ((row != p.row || col != p.col) && (diagonals || !isDiagonal) && isInside(row, col))
						neighbors.Add(new GridPoint { row = row, col = col });
				}
			}
			return neighbors.ToArray();
		}

		public GridPoint getPositionOfDirectChild(T child)
		{
			for (int row = 0; row < grid.Length; row++)
			{
				// Rows are searched top to bottom and the first match is returned; a child found
				// in no row gives null.
				int col = System.Array.IndexOf(grid[row].elements, child);
				if (col != -1)
					return new GridPoint { row = row, col = col };
			}
			return null;
		}

		private bool isInside(int row, int col)
		{
			// Checks the column against this row's own length, so rows of different lengths are
			// bounded correctly.
			return row >= 0 && row < grid.Length && col >= 0 && col < grid[row].elements.Length;
		}

		private T getAt(int row, int col)
		{
			// Outside the grid this gives default(T), which is null for a reference type T.
			return isInside(row, col) ? grid[row][col] : default(T);
		}
	}
}
