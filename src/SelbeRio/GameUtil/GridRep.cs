/*
 * Closes GridRepGenereic over GameObject cells held in a MultiDimensionalGameObjectArray and adds
 * nothing else.
 */
using UnityEngine;
using SelbeRio.Common;

namespace SelbeRio.GameUtil
{
    public class GridRep : GridRepGenereic<GameObject, MultiDimensionalGameObjectArray>
    {

    }
}//:~
