/*
 * Grid of WayCell rows whose wayCells list holds a level's path; ticking resetGrid outside play
 * mode clears every isWayCell flag.
 */
using UnityEngine;
using SelbeRio.GameUtil;
using System.Collections.Generic;
using System;

namespace Games.Game18
{
	public class GridWay : GridRepGenereic<WayCell, GridWayCellArray>
	{
		public List<WayCell> wayCells;
		public bool resetGrid;

		public void Update()
		{
			if(Application.isPlaying == false && resetGrid)
			{
				// Unticked first, so the clear runs once per tick.
				resetGrid = false;
				for(int i = 0;i< grid.Length; i++)
				{
					for(int j = 0; j < grid[i].elements.Length; j++)
					{
						grid[i][j].isWayCell = false;
					}
				}
			}
		}

	}


	[Serializable]
	public class GridWayCellArray : SelbeRio.Common.MultiDimensionalArray<WayCell>
	{
		public GridWayCellArray(int size) : base(size){}
	}
}
