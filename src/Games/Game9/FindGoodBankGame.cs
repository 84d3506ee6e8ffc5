/*
 * Runs a listening round in which a voice clip names one bank, and clicking that bank places a
 * randomly chosen character on it. clips is read with the bank's index, so clips[i] is the prompt
 * for banks[i]. Two correct picks end the round with a star effect, and after toAsk rounds the
 * game is won. Between rounds, a fade destroys the placed characters and asks again.
 */
using UnityEngine;
using MathUtil;
using SelbeRio;
using SelbeRio.GameUtil;
using SelbeRio.Events;
using SelbeRio.Visual;
using SelbeRio.Interface;
using SelbeRio.Interface.Events;
using System;
using System.Timers;
using SelbeRio.Visual.FadeScreen;
using SelbeRio.Sound;
using System.Collections.Generic;
using Scripts.InterfaceCaiet4;

namespace Games.Game9
{
	public class FindGoodBankGame : MainGameScript<GameObject>
	{
		public AudioClip goodFXClip, badFXClip;
		public ParticleSystemCleaner starsFX;
		public ObjectSequence charactersPrefab;
		public AudioClip[] clips;
		public GameObject[] banks;
		public GameObject relistenButton;
		[Range(1,4)]
		public int toAsk;
		[ReadOnly]
		public int asked;
		public LifeHUD lifeHUD;
		List<ObjectSequence> Characters=new List<ObjectSequence>();
		SoundManager sManager;
		List<SoundClip> SoundClips;
		SoundClip GoodFXSoundClip, BadFXSoundClip;
		Randomizer bankRandom;
		FadeScreen FSCreen;
		private ObjectSequence spawnedCharacter;
		/// <summary>
		/// Correct picks in the current round; reset when the fade turns invisible.
		/// </summary>
		int found=0;
		private Randomizer characterRandomm;

		bool canClick = true;

		// Use this for initialization
		public void Start()
		{
			SoundManager.reset ();
			sManager = SoundManager.getInstance ();
			SoundClips = sManager.addSounds (clips, "VOICE");
			GoodFXSoundClip = sManager.addSound(goodFXClip,"SFX");
			BadFXSoundClip = sManager.addSound(badFXClip,"SFX");

			bankRandom=new Randomizer (banks, false);
			FSCreen=FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
			FSCreen.FadeEvent+= FSCreen_FadeEvent;
			foreach (GameObject bank in banks) {
				bank.AddComponent<MouseEventSystem> ().MouseEvent += OnBankClick;
			}
			relistenButton.AddComponent<MouseEventSystem> ().MouseEvent += DoRelisten;
			characterRandomm = new Randomizer (charactersPrefab.children, true);
			Ask ();
		}

		void DoRelisten (GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.MOUSE_CLICK && canClick)
			{
				PlayCurrentQ ();
			}
		}

		void FSCreen_FadeEvent(FadeScreen target, FadeState state)
		{
			if(state==FadeState.INVISIBLE)
			{
				canClick=true;
				found=0;
				// The characters were destroyed on SHOW_OBJECT, so the list starts empty for the
				// new round.
				Characters=new List<ObjectSequence>();
				Ask ();
			}
			if(state==FadeState.SHOW_OBJECT)
			{
				foreach(ObjectSequence character in Characters)
				{
					Destroy (character.gameObject);
				}
				if (spawnedCharacter) {
					Destroy (spawnedCharacter.gameObject);
				}
			}
		}

		void Ask()
		{
			// Each prompt starts a fresh bad-answer list, since RegisterQuestion is called without
			// keeping old ones.
			RegisterQuestion ();
			bankRandom.getRandom (false);
			PlayCurrentQ ();
		}

		void PlayCurrentQ()
		{
			// Skips the call while the same clip is still sounding, so repeated relisten clicks do
			// not restart it.
			if (!sManager.IsPlaying (SoundClips [bankRandom.randomRule.getLastBlock ()])) {
				sManager.Play (SoundClips [bankRandom.randomRule.getLastBlock ()]);
			}
		}

		void OnBankClick(GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.MOUSE_CLICK && canClick)
			{
				// The bank's position in banks is compared with the index drawn in Ask.
				int index = Array.IndexOf (banks, target);
				if (index==bankRandom.randomRule.getLastBlock()) {
					found++;
					Debug.Log ("GOOD!");
					GoodFXSoundClip.Play ();
					float localPositionX = 0;
					Vector3 scale=Vector3.one;
					float localPositionY=0.5f;
					// Placement comes from the bank's name: a bank named "a3_1" ends with 1, so x
					// is 0.35, and contains "3_", so scale is 0.7.
					if(target.name.EndsWith("1"))localPositionX=0.35f;
					if(target.name.EndsWith("3"))localPositionX=-0.35f;
					if(target.name.Contains("1_"))scale=new Vector3(1.1f,1.1f,1.1f);
					else if(target.name.Contains("3_"))scale=new Vector3(0.7f,0.7f,0.7f);
					Vector3 localPosition=new Vector3(localPositionX,localPositionY);
					spawnedCharacter = Instantiate (charactersPrefab);
					spawnedCharacter.setCurrentChildIndex (characterRandomm.getRandom (false));
					// Position and scale are set after parenting, so they are relative to the
					// clicked bank.
					spawnedCharacter.transform.SetParent (target.transform);
					Characters.Add (spawnedCharacter);
					spawnedCharacter.transform.localPosition=localPosition;
					spawnedCharacter.transform.localScale=scale;

					// If a wrong pick was already registered for this prompt, RegisterAnswer logs
					// a warning and does not count this pick as good.
					RegisterAnswer (true, target);

					// Two correct prompts finish the round; otherwise the next prompt is asked at
					// once.
					if(found>=2)
					{
						canClick=false;
						ParticleSystemCleaner particle =Instantiate(starsFX, Vector3.zero, this.transform.rotation);
						particle.ParticleSystemDone +=FindGoodBankGame_ParticleSystemDone;
					}
					else
					{
						Ask();
					}
				}
				else
				{
					// Clicking the same wrong bank again for this prompt is ignored and costs no
					// life.
					if (IsUniqueBadAnswer (target)) {
						if (lifeHUD.decreaseLifes () > 0) {
							RegisterAnswer (false, target);
							BadFXSoundClip.Play ();
							Debug.Log ("BAD!");
						} else {
							canClick = false;
							die (0);
						}
					}
				}
			}
		}

		void FindGoodBankGame_ParticleSystemDone (ParticleSystemEvent target)
		{
			asked++;
			if(asked>=toAsk)
			{
				die (1);
				Debug.Log ("END GAME!");
				return;
			}
			// The fade drives FSCreen_FadeEvent, which clears the characters and asks the next
			// round.
			FSCreen.FadeInOut (0.7f, 0.5f);
		}
	}
}
