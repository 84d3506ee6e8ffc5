/*
 * A progress bar: each frame its width is scaled to precentage (0 to 100) of the width it started with.
 */
using UnityEngine;

namespace SelbeRio.Visual
{
	public class ScalingBar : MonoBehaviour
	{
		public float precentage;

		private Vector3 fullScale;

		void Awake()
		{
			fullScale = transform.localScale;
		}

		void Update()
		{
			transform.localScale = new Vector3(fullScale.x * Mathf.Clamp01(precentage / 100f), fullScale.y, fullScale.z);
		}
	}
}
