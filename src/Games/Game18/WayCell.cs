/*
 * Grid cell sequence carrying path, exit and used flags and its answering arrow type.
 */
using UnityEngine;
using SelbeRio.Visual;
using SelbeRio.GameUtil;
using SelbeRio.Events;

namespace Games.Game18
{
	[ExecuteInEditMode]
	public class WayCell : ObjectSequence
	{
		public bool used;

		public bool isExitCell;

		public bool isWayCell;

		public ArrowType cellArrowType;
	}
}
