/*
 * Serializable array of grid cells; the constructor only forwards its size to the base class.
 */
using SelbeRio.Common;
using System;
using UnityEngine;

[Serializable]
public class CandyCrushCellArray : MultiDimensionalArray<CandyCrushCell>
{
	public CandyCrushCellArray(int size) : base(size)
	{
	}
}
