/*
 * Mouse event component typed to cells; the game adds one per cell and receives each click
 * together with its cell.
 */
using SelbeRio.Events;
using UnityEngine;

public class CandyCrushMouseEvent : GenericMouseEvent<CandyCrushCell>
{

}
