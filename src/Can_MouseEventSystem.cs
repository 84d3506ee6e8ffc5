/*
 * Concrete GenericMouseEvent for CanHolder, added at runtime by FlowerMembership to report clicks
 * on a can.
 */
using UnityEngine;
using SelbeRio.Events;

public class Can_MouseEventSystem : GenericMouseEvent<CanHolder> {
	
}
