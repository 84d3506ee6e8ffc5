/*
 * A black overlay sprite over the whole camera view on the given sorting layer. FadeInOut fades it
 * in, raises FadeEvent(VISIBLE) while the screen is covered, fades it out and raises
 * FadeEvent(INVISIBLE). KillFade stops a running fade and sets the overlay to the given state.
 */
using UnityEngine;
using System.Collections;

namespace SelbeRio.Visual.FadeScreen{
	public class FadeScreen : MonoBehaviour {

		public delegate void FadeDelegate(FadeScreen target, FadeState state);

		public event FadeDelegate FadeEvent;

		private SpriteRenderer overlay;

		public static FadeScreen CreateFadeScreen(FadeState state, string sortingLayer){
			Camera cam = Camera.main;
			GameObject go = new GameObject("FadeScreen");
			go.transform.SetParent(cam.transform, false);
			go.transform.localPosition = new Vector3(0, 0, 1);
			float height = cam.orthographicSize * 2;
			go.transform.localScale = new Vector3(height * cam.aspect, height, 1);

			FadeScreen fadeScreen = go.AddComponent<FadeScreen>();
			Texture2D tex = Texture2D.whiteTexture;
			fadeScreen.overlay = go.AddComponent<SpriteRenderer>();
			fadeScreen.overlay.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(.5f, .5f), tex.width);
			fadeScreen.overlay.sortingLayerName = sortingLayer;
			fadeScreen.setAlpha(state == FadeState.INVISIBLE ? 0 : 1);
			return fadeScreen;
		}

		public void FadeInOut(float fadeInTime, float fadeOutTime){
			StopAllCoroutines();
			StartCoroutine(fadeInOut(fadeInTime, fadeOutTime));
		}

		public void KillFade(FadeState state, bool raiseEvent){
			StopAllCoroutines();
			setAlpha(state == FadeState.INVISIBLE ? 0 : 1);
			if(raiseEvent)
				raiseFadeEvent(state);
		}

		IEnumerator fadeInOut(float fadeInTime, float fadeOutTime){
			yield return fade(1, fadeInTime);
			raiseFadeEvent(FadeState.VISIBLE);
			yield return fade(0, fadeOutTime);
			raiseFadeEvent(FadeState.INVISIBLE);
		}

		IEnumerator fade(float to, float time){
			float from = overlay.color.a;
			for(float t = 0; t < time; t += Time.deltaTime){
				setAlpha(Mathf.Lerp(from, to, t / time));
				yield return null;
			}
			setAlpha(to);
		}

		void setAlpha(float alpha){
			overlay.color = new Color(0, 0, 0, alpha);
		}

		void raiseFadeEvent(FadeState state){
			if(FadeEvent != null)
				FadeEvent(this, state);
		}
	}
}
