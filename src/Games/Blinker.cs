/*
 * Makes a sprite pulse between fullColor and blinkColor while blink is set. OnEnable restarts the
 * DoBlinkLogic coroutine from fullColor on first enable and after every OnDisable. While blink is
 * off and hideAfterDisplay is set, Update clears the sprite to transparent.
 */
using System.Collections;
using UnityEngine;

namespace Games
{

	[RequireComponent(typeof(SpriteRenderer))]
	public class Blinker : MonoBehaviour
	{
		public bool blink;

		public bool hideAfterDisplay = false;

		public SpriteRenderer blinkerRenderer;

		public Color fullColor = Color.white;

		public Color blinkColor = new Color(1f,1f,1f,0.8f);

		public float blinkDuration = 0.3f;

		private bool blinkerActive = true;


		private Coroutine mainRoutine;

		private bool needsReactivation = true;



		// Use this for initialization
		void Start ()
		{
			if (blinkerRenderer == null)
			{
				blinkerRenderer = GetComponent<SpriteRenderer>();
			}
		}

		private IEnumerator DoBlinkLogic() 
		{
			while(blinkerActive)
			{
				if(blink)
				{
					// Any color other than fullColor, such as Color.clear written by Update, goes
					// back to fullColor first, so a hidden sprite reappears on the first toggle.
					if(blinkerRenderer.color == fullColor)
					{
						blinkerRenderer.color = blinkColor;
					}
					else
					{
						blinkerRenderer.color = fullColor;
					}

					yield return new WaitForSeconds(blinkDuration);
				}
				else
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}

		public void Update()
		{
			if(hideAfterDisplay && blink == false && blinkerRenderer != null)
			{
				blinkerRenderer.color = Color.clear;
			}
		}

		private void OnEnable()
		{
			if(blinkerRenderer == null)
			{
				blinkerRenderer = GetComponent<SpriteRenderer>();
			}

			// needsReactivation starts true and OnDisable sets it again, so each re-enable
			// restarts blinking from fullColor.
			if(needsReactivation)
			{
				needsReactivation = false;

				if(mainRoutine != null)
				{
					StopCoroutine(mainRoutine);
				}

				blinkerRenderer.color = fullColor;

				mainRoutine = StartCoroutine(DoBlinkLogic());

			}

		}
		private void OnDisable()
		{
			needsReactivation = true;
		}

		private void OnDestroy()
		{
			blinkerActive = false;
			StopCoroutine(mainRoutine);
		}
	}
}
