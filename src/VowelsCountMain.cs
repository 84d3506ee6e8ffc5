/*
 * Runs the vowel-counting game by connecting the spawner's events to voice playback, feedback
 * sounds and lives. Each spawned word triggers its spoken clip. The clip is looked up by the name
 * of the word shown, and the relisten button can replay it. Wand answers play a good or bad sound,
 * and wrong answers take a life until none are left. When the spawner finishes all its words, the
 * elf sequence switches to child 1 and the game ends as won after two seconds.
 */
using System;
using System.Collections;
using System.Linq;
using SelbeRio.Interface;
using Scripts.Model;
using UnityEngine;

using SelbeRio.Visual;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;

public class VowelsCountMain : MainGameScript 
{
	public LifeHUD 				lifeHud			;
	public AudioClip[] 			clips		    ;
	public AudioClip			elementGoodClip;
	public AudioClip			elementBadClip	;
	public GameObject			relistenButton	;
	
	public ObjectSequence 		elfSequence	    ;
	public VowelsSpawner 		vowelsSpanwer   ;
	
	private SoundManager 		_sManager       ;
	private SoundClip			elementGoodSoundclip;
	private SoundClip			elementBadSoundclip;
	private SoundClip			toListenSoundClip;

	public void Start()
	{
		if(vowelsSpanwer == null)
		{
			throw new Exception("vowelsSpanwer is not assigned!");
		}

		// The relisten button gets its mouse component added here, so the scene object needs no
		// such component.
		relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

		SoundManager.reset();
		_sManager = SoundManager.getInstance();
		elementGoodSoundclip = _sManager.addSound(elementGoodClip, "SFX");
		elementBadSoundclip = _sManager.addSound(elementBadClip, "SFX");

		// All three handlers are attached before Spawn, because Spawn raises OnSpanwEvent at once.
		vowelsSpanwer.OnGameDone += GameDoneEvent;
        vowelsSpanwer.OnWandClickEvent += WandClick;
        vowelsSpanwer.OnSpanwEvent += VowelsSpanwer_OnSpanwEvent;
        vowelsSpanwer.Spawn();
	}

    private void VowelsSpanwer_OnSpanwEvent()
    {
		// The voice clip is the first entry in clips whose asset name exactly equals the word
		// shown. A new clip is registered on the VOICE channel for each spawn.
		toListenSoundClip = _sManager.addSound(clips.Where(song => song.name.Equals(vowelsSpanwer.currentAskedElement)).FirstOrDefault(), "VOICE");
		toListenSoundClip.Play();
    }

    private void DoRelisten(GameObject target, MouseEventType type)
    {
    	if(type != MouseEventType.MouseDown) return;
    	// A replay is skipped while the clip is still playing, so repeated presses do not stack
    	// the voice.
    	if(toListenSoundClip != null && !_sManager.IsPlaying(toListenSoundClip))
		{
			_sManager.Play(toListenSoundClip);
		}
    }

    private void WandClick(bool good, string elementName)
    {
    	if (gameIsDead) return;
		_sManager.Play(good ? elementGoodSoundclip : elementBadSoundclip);
		if(!good)
		{
			if(lifeHud.decreaseLifes() <= 0)
			{
				Debug.Log("END GAME BAD!");
				die(0);
			}
		}
    }

    private void GameDoneEvent()
    {
    	// The elf switches to its second child as a win pose before the two-second delay.
    	elfSequence.setCurrentChildIndex(1);
    	StartCoroutine(ExecuteAsync());
    }

    IEnumerator ExecuteAsync()
    {
    	yield return new WaitForSeconds(2f);
    	
    	Debug.Log("Done!");
		die(1);
    }
}
