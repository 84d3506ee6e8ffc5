/*
 * Grid of CandyCrushCell stored in a CandyCrushCellArray; it adds nothing to its generic base.
 */
using SelbeRio.GameUtil;
using UnityEngine;

public class CandyCrushGrid : GridRepGenereic<CandyCrushCell, CandyCrushCellArray>
{
}
