/*
 * Slides itself from SPAWN_Y up to SCREEN_Y on Show, then reports clicks on its clickable objects
 * by array index through OnFlagClick. canClick stays false until the show tween ends. Hide slides
 * it back down and raises OnFlagReady when that tween ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SelbeRio.Visual;
using SelbeRio.Organizer;
using SelbeRio.Events;
using UnityEngine.Events;

public class Flag : MonoBehaviour {
	
	public event UnityAction<int,GameObject> OnFlagClick;
	public event UnityAction OnFlagReady;



	[Header("References")]

	public GameObject flag;
	public ObjectSequence[] wordsSequence;
	public GameObject[] clickableObjects;
	public GameObject[] flagColorSequence;

	[Header("Settings")]

	public float SPAWN_Y;
	public float SCREEN_Y;

	public float moveDuration;
	public float delay = 0.15f;

	public Ease easeType = Ease.OutExpo;

	[ReadOnly]
	public bool canClick;



	public void Show(){

		foreach (GameObject item in clickableObjects) {
		
			// All clickable objects share one handler, which tells them apart by their position in
			// clickableObjects.
			item.gameObject.AddComponent<MouseEventSystem> ().MouseEvent += FlagClick_MouseEvent;
					
		}

		transform.position = new Vector3 (0, SPAWN_Y, 0);
		transform.DOMoveY (SCREEN_Y, moveDuration).SetDelay (delay).SetEase(easeType).OnKill(()=>{
		
			canClick = true;
			
		});
	}

	public void Hide(){
		transform.DOMoveY (SPAWN_Y, moveDuration).SetEase(easeType).OnKill (()=>{

			if(OnFlagReady==null){
				return;
			}



			OnFlagReady();

		});
	}

	public void EnableFullFlag(){
		flag.SetActive (true);
	}



	void FlagClick_MouseEvent (GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK && canClick) {
		
			// IndexOf gives -1 for an object that is not in the array.
			int clickIndex = Array.IndexOf (clickableObjects, target);

			if(OnFlagClick!=null){
				OnFlagClick(clickIndex,target);
			}
		}
	}
}
