/*
 * Destroys its own GameObject at the end of the frame in which the base class's Done event fires.
 */
using UnityEngine;
using System.Collections;
using SelbeRio.Events;

namespace SelbeRio.Visual{
	public class DOTweenCleaner : ArbitraryEvent {

		public DOTweenCleaner(){

		}

		void Awake(){
			this.Done += doneTween;
		}

		void doneTween(GameObject target){
			StartCoroutine(destroyMe());
		}

		IEnumerator destroyMe(){
			yield return new WaitForEndOfFrame();
			Destroy(this.gameObject);
		}
	}
}
