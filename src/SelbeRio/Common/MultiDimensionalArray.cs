/*
 * One row of an Inspector-editable two-dimensional table: an array of these is the table.
 */
using System;
using System.Collections.Generic;

namespace SelbeRio.Common
{
	[Serializable]
	public class MultiDimensionalArray<T>
	{
		public T[] elements;

		public MultiDimensionalArray(int size)
		{
			elements = new T[size];
		}

		public T this[int i]
		{
			get { return elements[i]; }
		}

		public IEnumerator<T> GetEnumerator()
		{
			return ((IEnumerable<T>)elements).GetEnumerator();
		}
	}
}
