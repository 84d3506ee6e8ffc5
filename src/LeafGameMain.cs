/*
 * Runs the leaf game by starting the spawner and turning its events into sounds, lives and the end
 * result. Each click event plays the pickup or click clip. A wrong click also takes a life, and
 * running out of lives ends the game as lost. When the spawner reports that enough leaves were
 * collected, every leaf is removed, and the game ends as won once the pickup sound has finished.
 */
using System.Collections;
using SelbeRio.Interface;
using Scripts.Model;
using UnityEngine;
using SelbeRio.Events;
using SelbeRio.Visual;
using DG.Tweening;
using SelbeRio.GameUtil;
using System;
using SelbeRio.Common;
using SelbeRio.Sound;

public class LeafGameMain : MainGameScript 
{
	[Header("References")]
	public LifeHUD			lifeHud			;
	public AudioClip		_elementClickClip;
	public AudioClip		_elementPickupClip;
	public LeafSpawner		leafSpawner		;

	private SoundManager	_sManager			;  
	private SoundClip		elementClickSoundclip;
	private SoundClip		elementPickupSoundclip;

	public void Start()
	{
		// The spawner is checked first and an exception is thrown if it is missing, so nothing
		// else in Start runs without it.
		if(leafSpawner == null)
		{
			throw new Exception("Please assign leafSpawner reference!");
		}

		SoundManager.reset();
		_sManager = SoundManager.getInstance();
		elementClickSoundclip = _sManager.addSound	(_elementClickClip	, "SFX");
		elementPickupSoundclip = _sManager.addSound	(_elementPickupClip	, "SFX");

		// Spawning starts before the handlers are attached. The spawner waits spawnDelay after its
		// first leaf, so no click can come in before the handlers are in place.
		leafSpawner.StartSpawn();
		leafSpawner.OnGameDeadDelegate 		+= LeafGameDone;
		leafSpawner.OnElementClickEvent 	+= this.OnGoodClick;
	}

	private void OnGoodClick(bool good)
	{
		// After die has been called, further clicks produce no sound and take no life.
		if (gameIsDead) return;
		_sManager.Play(good ? elementPickupSoundclip : elementClickSoundclip);

		if(!good)
		{
			if(lifeHud.decreaseLifes() <= 0)
			{
				Debug.Log("END GAME BAD!");
				die(0);
			}
		}
	}

	private void LeafTakeLife()
	{
		_sManager.Play(elementClickSoundclip);
	}

	private void LeafGameDone()
	{
		leafSpawner.KillAll();
		StartCoroutine(waitForSoundCompletion());
	}

	IEnumerator waitForSoundCompletion()
	{
		// The wait lasts as long as the clip returned by Play, so die(1) comes only after the win
		// sound has played through.
		yield return new WaitForSeconds(_sManager.Play(elementPickupSoundclip).Length);
		die(1);
	}
}
