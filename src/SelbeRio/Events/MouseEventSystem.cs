/*
 * Specializes GenericMouseEvent for GameObject targets; Unity allows only one per object.
 */
using UnityEngine;
using SelbeRio.GameUtil;

namespace SelbeRio.Events
{
    [DisallowMultipleComponent]
    public class MouseEventSystem : GenericMouseEvent<GameObject>
    {
    }
}
