/*
 * Specializes GenericMouseEvent for ObjectSequence targets and adds no members of its own.
 */
using UnityEngine;
using SelbeRio.Visual;

namespace SelbeRio.Events
{
    public class SequenceMouseEvent : GenericMouseEvent<ObjectSequence>
    {

    }
}
