/*
 * Specializes GenericMouseEvent for SpriteRenderer targets and adds no members of its own.
 */
using UnityEngine;
using SelbeRio.GameUtil;

namespace SelbeRio.Events
{
    public class SpriteMouseEvent : GenericMouseEvent<SpriteRenderer>
    {

    }
}
