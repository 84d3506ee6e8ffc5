/*
 * Mouse event component that reports clicks with the WayCell as target.
 */
using UnityEngine;
using SelbeRio.Events;

namespace Games.Game18
{
	public class WayCellMouseEventSystem : GenericMouseEvent<WayCell>
	{
	}
}
