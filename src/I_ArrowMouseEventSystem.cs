/*
 * Concrete GenericMouseEvent for I_ArrowSequence, added to each arrow by I_ConnectionPoint to
 * report clicks.
 */
using UnityEngine;
using SelbeRio.Events;

public class I_ArrowMouseEventSystem : GenericMouseEvent<I_ArrowSequence> {
	
}
