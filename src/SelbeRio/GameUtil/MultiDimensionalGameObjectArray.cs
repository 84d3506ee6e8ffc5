/*
 * Gives MultiDimensionalArray a concrete, Serializable GameObject form and passes the size
 * straight to the base constructor.
 */
using System;
using UnityEngine;
using SelbeRio.Common;

namespace SelbeRio.GameUtil
{
	[Serializable]
	public class MultiDimensionalGameObjectArray : MultiDimensionalArray<GameObject>
	{
		// This exists because JSonUtility does not support serialozation of generics
		public MultiDimensionalGameObjectArray(int size) : base(size)
		{
		}
	}
}
