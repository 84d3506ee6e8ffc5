/*
 * Asks the player, by voice clip, to click the flower carrying a named shape, then flies a bee to
 * it. Start registers the voice and effect clips, builds randomizers over the flower-look and
 * shape children, wires the relisten button and calls ShowLevel once. ShowLevel deals a look and a
 * shape to every flower and asks the first question. A correct click blocks input and starts
 * DoBeeFlyAnim, which ends the game after toAsk questions or calls Ask for the next one. Wrong
 * clicks cost lives until die(0).
 */
using UnityEngine;
using System.Collections;
using SelbeRio.GameUtil;
using SelbeRio.Events;
using SelbeRio.Visual;
using System.Collections.Generic;
using System;
using DG.Tweening;
using SelbeRio.Sound;
using SelbeRio.Common;

namespace Games.Game17
{
	public class FlowerBeeShapeGame : Scripts.InterfaceCaiet4.MainGameScript<GameObject>
	{
		public AudioClip goodFXClip, badFXClip;
		public AudioClip[] Clips;

		public GameObject Bee,relisteButton;
		public GameObject[] Flowers;
		[Range(1, 8)]
		public int toAsk = 5;
		public float distance,time;
		public LifeHUD lifeHUD;
		[ReadOnly]
		public int asked;

		private SoundManager sManager;

		/// <summary>
		/// Index into Flowers of the flower whose shape is currently asked.
		/// </summary>
		private int askedShapeIndex;

		private Randomizer shapeRandom, flowerRandom;
		private bool canClick = true;

		private TimeCalculator tCalc;

		private Transform currentShape;

		private int[] indexes;

		private string currentSongName;

		private SoundClip GoodFXSoundClip, BadFXSoundClip;

		public void Start()
		{
			SoundManager.reset();
			sManager = SoundManager.getInstance();
			sManager.addSounds(Clips, "VOICE");
			GoodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
			BadFXSoundClip = sManager.addSound(badFXClip, "SFX");


			// Both randomizers draw child indexes of the first flower's sequences: [1] is the
			// shape sequence and [0] the flower-look sequence.
			shapeRandom = new Randomizer (Flowers [0].GetComponentsInChildren<ObjectSequence> () [1].children);
			flowerRandom = new Randomizer (Flowers [0].GetComponentsInChildren<ObjectSequence> () [0].children, true);

			relisteButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

			tCalc = new TimeCalculator (distance, time);

			ShowLevel ();
		}

		private void DoRelisten (GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.MOUSE_PRESS && canClick) 
			{
				PlaySound();
			}

		}

		private void OnFlowerClick(GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.MOUSE_PRESS && canClick) 
			{
				// The click lands on the flower-look child, and two parents up is the flower root
				// that is looked up in Flowers.
				GameObject flower = target.transform.parent.parent.gameObject;
				int index = Array.IndexOf(Flowers, flower);

				if(index == askedShapeIndex)
				{
					canClick = false;
					Debug.Log("GOOD!");
					GoodFXSoundClip.Play();
					StartCoroutine(DoBeeFlyAnim());
					RegisterAnswer(true, target);
				}else if(IsUniqueBadAnswer(target))
				{
					if(lifeHUD.decreaseLifes() > 0)
					{
						RegisterAnswer(false, target);
						BadFXSoundClip.Play();
						Debug.Log("BAD!");
					}
					else
					{
						canClick = false;
						die(0);
					}
				}
			}
		}

		private IEnumerator DoBeeFlyAnim()
		{
			yield return new WaitForEndOfFrame();
			// Flight duration comes from tCalc and the bee and shape positions, and the coroutine
			// waits exactly that long before fading the flower.
			float flyDuration = tCalc.calcTime(Bee.transform.position, currentShape.transform.position);
			Vector3 beeScale = Bee.transform.localScale;
			// Flips the bee horizontally to face the target: scale x is 1 when the shape lies to
			// its left and -1 otherwise.
			beeScale.x = currentShape.transform.position.x < Bee.transform.position.x ? 1 : -1;
			Bee.transform.localScale = beeScale;
			Bee.transform.DOMove (currentShape.position, flyDuration);

			yield return new WaitForSeconds(flyDuration);

			// Fades every sprite of the answered flower to half-transparent white over 0.25 s,
			// matching the wait that follows.
			SpriteRenderer[] flowerRenderers = currentShape.parent.parent.gameObject.GetComponentsInChildren<SpriteRenderer>();
			Color targetColor = Color.white;
			targetColor.a = 0.5f;
			foreach(SpriteRenderer r in flowerRenderers)
			{
				r.DOColor(targetColor, 0.25f).SetEase(Ease.Linear);
			}

			yield return new WaitForSeconds(0.25f);
			// asked is counted in Ask, so with toAsk 5 the fifth correct answer ends the game with
			// die(1).
			if(asked >= toAsk)
			{

				die (1);
				Debug.Log ("END GAME!");

				yield break;
			}

			Ask ();
		}

		private void ShowLevel()
		{
			indexes = new int[Flowers.Length];
			int i = 0;
			foreach (GameObject flower in Flowers) 
			{
				ObjectSequence[] sequences = flower.GetComponentsInChildren<ObjectSequence> ();
				sequences [0].setCurrentChildIndex (flowerRandom.getRandom ());
				sequences [1].setCurrentChildIndex (shapeRandom.getRandom ());

				// The click handler goes only on the flower-look child currently shown.
				sequences [0].CurrentChild.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnFlowerClick;

				indexes[i] = shapeRandom.randomRule.getLastBlock();
				i++;
			}

			// Reset after the layout draws, before Ask draws from shapeRandom.
			shapeRandom.randomRule.Reset ();

			Ask ();

		}

		private void PlaySound()
		{
			Debug.Log (currentSongName);
			SoundClip clip = sManager.getLayerByName ("VOICE").getSoundByName(currentSongName);
			// The voice line is not restarted while it is already playing.
			if(sManager.IsPlaying(clip) == false)
				sManager.Play(clip);
		}

		private void Ask()
		{
			// The drawn value doubles as the index into Flowers: the flower at that index supplies
			// the asked shape, and clicking it is the right answer.
			shapeRandom.getRandom ();

			ObjectSequence[] sequences = Flowers [shapeRandom.randomRule.getLastBlock()].GetComponentsInChildren<ObjectSequence> ();
			Debug.Log ("Asking for: " + sequences [1].CurrentChild.name);
			askedShapeIndex = shapeRandom.randomRule.getLastBlock();

			currentShape = sequences [1].CurrentChild.transform;

			// The voice clip is looked up by the name of the shape child.
			currentSongName = sequences [1].CurrentChild.name;

			canClick = true;

			RegisterQuestion(false);

			asked++;
			PlaySound ();
		}
	}
}
