/*
 * Builds a 3-row, 4-column GridRep by hand, naming each cell object "row,col", and checks its
 * size, its enumeration, edge-aware neighbour lookups and the reverse lookup from a cell object to
 * its GridPoint.
 */
using System;
using SelbeRio.GameUtil;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class GridTests
    {
        [Fact]
        public void GridNeighboursStopAtTheEdgesAndPointsCompareByPlace()
        {
            Host.Start();
            GridRep grid = new GameObject("grid").AddComponent<GridRep>();
            grid.grid = new MultiDimensionalGameObjectArray[3];
            for (int row = 0; row < 3; row++)
            {
                grid.grid[row] = new MultiDimensionalGameObjectArray(4);
                for (int col = 0; col < 4; col++)
                    grid.grid[row].elements[col] = new GameObject(row + "," + col);
            }

            Assert.Equal(3, grid.Length);
            Assert.Equal(4, grid.cols);
            int cells = 0;
            foreach (GameObject cell in grid) cells++;
            Assert.Equal(12, cells);
            var corner = new GridPoint { row = 2, col = 3 };
            var middle = new GridPoint { row = 1, col = 1 };
            // Above is one row lower in index: from (2,3) it is row 1, col 3; row 2 and col 3 are
            // the last, so below and right are null.
            Assert.Equal("1,3", grid.getAbove(corner).name);
            Assert.Equal("2,2", grid.getToLeft(corner).name);
            Assert.Null(grid.getBelow(corner));
            Assert.Null(grid.getToRight(corner));
            Assert.False(grid.hasBelow(corner));
            Assert.True(grid.hasBelow(middle));
            Assert.Equal("2,1", grid.getBelow(middle).name);

            // Corner (2,3) has only above and left, plus the up-left diagonal when diagonals are
            // included; middle (1,1) has all 4 sides, and 8 with diagonals.
            Assert.Equal(2, grid.getNeighbors(corner, false).Length);
            Assert.Equal(3, grid.getNeighbors(corner, true).Length);
            Assert.Equal(8, grid.getNeighbors(middle, true).Length);
            GridPoint[] around = grid.getNeighbors(middle, false);
            Assert.Equal(4, around.Length);
            // IndexOf finds a fresh GridPoint only if points compare by row and col; (2,2) is
            // diagonal, so it is absent.
            Assert.NotEqual(-1, Array.IndexOf(around, new GridPoint { row = 1, col = 2 }));
            Assert.Equal(-1, Array.IndexOf(around, new GridPoint { row = 2, col = 2 }));

            GridPoint found = grid.getPositionOfDirectChild(grid[2][1]);
            Assert.Equal(new GridPoint { row = 2, col = 1 }, found);
            Assert.Same(grid[2][1], grid.getChild(found));
        }
    }
}
