/*
 * Specializes GenericMouseEvent for ObjectSequenceNumberDisplay targets and adds no members of its
 * own.
 */
using UnityEngine;
using SelbeRio.Visual;

namespace SelbeRio.Events
{
    public class NumberDisplayMouseEvent : GenericMouseEvent<ObjectSequenceNumberDisplay>
    {

    }
}
