/*
 * Shuffles arrays and lists in place and joins an array's elements for the log.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRio.Common
{
	public static class ArrayUtils
	{
		public static void randomize<T>(ref T[] array)
		{
			for (int i = array.Length - 1; i > 0; i--)
			{
				int j = Random.Range(0, i + 1);
				T temp = array[i];
				array[i] = array[j];
				array[j] = temp;
			}
		}

		public static void randomizeList<T>(ref List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = Random.Range(0, i + 1);
				T temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}

		public static string ArrayToString<T>(T[] array)
		{
			return string.Join(", ", array);
		}
	}
}
