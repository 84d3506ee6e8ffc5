/*
 * Drives one light bulb made of a two-state lightBulb sequence and a Number. Hide picks child 1
 * and hides the number, optionally deactivating the whole object, while Show picks child 0 and
 * shows the number again. Move tweens the bulb to a target and then hides it invisibly; Blink and
 * StopBlink start and end a looping fade on child 1's renderer.
 */
using UnityEngine;
using SelbeRio.Visual;
using SelbeRio.Events;
using DG.Tweening;

namespace Games.Game5 {
	[System.Serializable]
	public class RoboLightBulbMouseEvent : GenericMouseEvent<RoboLightBulb>{}

	public class RoboLightBulb : MonoBehaviour {

		public ObjectSequence lightBulb, Number;

		public Tween bulbTween;

		public bool isHidden;

		SpriteRenderer bulbRenderer{
			
			get{ return lightBulb.children[1].GetComponent<SpriteRenderer>(); }
			
		}

		//Hide lightbulb, optionally making it invisible
		public void Hide(bool invisible){

			gameObject.SetActive (!invisible);

			isHidden = true;

			Number.gameObject.SetActive(false);

			lightBulb.setCurrentChildIndex(1);

		}

		//Move lightbulb to a target
		public void Move(Transform target){

			transform.DOMove (target.position, .5f)
				.OnComplete(()=>{
				
				Hide(true);
					
			});

		}

		//Show lightbulb
		public void Show(){

			isHidden = false;

			Number.gameObject.SetActive(true);

			lightBulb.setCurrentChildIndex(0);
	
		}

		//Blink lightbulb
		public void Blink(){

			// A loop count of -1 repeats forever, yoyoing alpha between its current value and 0.5
			// until StopBlink kills the tween.
			bulbTween = bulbRenderer.DOFade (0.5f, 0.2f).SetLoops (-1, LoopType.Yoyo);

		}

		//Stop blink
		public void StopBlink(){

			bulbTween.Kill ();

			bulbRenderer.color = Color.white;

		}



	}
}
