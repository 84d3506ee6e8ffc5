/*
 * Times a move at constant speed: time is the duration of a move of the given distance.
 */
using UnityEngine;

namespace SelbeRio.Visual
{
	public class TimeCalculator
	{
		private float distance;
		private float time;

		public TimeCalculator(float distance, float time)
		{
			this.distance = distance;
			this.time = time;
		}

		public float calcTime(Vector3 from, Vector3 to)
		{
			return Vector3.Distance(from, to) / distance * time;
		}
	}
}
