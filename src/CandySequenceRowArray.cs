/*
 * Serializable array of sequence candies; the constructor only forwards its size to the base
 * class.
 */
using SelbeRio.Common;
using System;
using UnityEngine;

[Serializable]
public class CandySequenceRowArray : MultiDimensionalArray<CandySequence>
{
	public CandySequenceRowArray(int size) : base(size)
	{
	}
}
