/*
 * Makes the object pulse by tweening its scale with DOTween, in a coroutine loop, between the
 * scale it had at Awake and that scale plus an offset, until endPulsating stops it.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

namespace SelbeRio.Interface
{
	public class ScalePulser : MonoBehaviour 
	{

        public float defaultDuration = 1f;
        public Vector3 defaultScaleAmount = new Vector3 (0.1f, 0.1f, 0);

		/// <summary>
		/// Captured once at Awake; every pulse and every reset returns to this scale.
		/// </summary>
		private Vector3 oldScale;
		bool isShaking;
		Tween pulsating;

		void Awake()
		{
			oldScale=gameObject.transform.localScale;
		}

		public void startPulsating(Vector3 scaleAmount, float duration )
		{
			// Stopping any running pulse first keeps two coroutine loops from tweening the same
			// transform.
			endPulsating();
			isShaking = true;
			StartCoroutine(doScale(scaleAmount, duration));

        }

        public void startPulsating()
        {
            endPulsating();
            isShaking = true;
            StartCoroutine(doScale(defaultScaleAmount, defaultDuration));

        }

        IEnumerator doScale(Vector3 scaleAmount, float duration)
		{
			while( isShaking )
			{       
				// With the defaults (1 s, +0.1 on x and y), the object grows over 0.5 s and
				// shrinks back over the next 0.5 s.
				pulsating = gameObject.transform.DOScale(oldScale+scaleAmount,duration/2).SetEase(Ease.Linear);
				yield return new WaitForSeconds(duration/2);
				pulsating = gameObject.transform.DOScale(oldScale,duration/2).SetEase(Ease.Linear);
				yield return new WaitForSeconds(duration/2);
			}
		}

		public void endPulsating()
		{
			if(isShaking)
			{
				// Kill(false) stops the tween without jumping to its end value, so the scale is
				// reset explicitly afterwards.
				pulsating.Kill(false);
				StopAllCoroutines();
				isShaking = false;
			}

			gameObject.transform.localScale = oldScale;
		}

	}
}
