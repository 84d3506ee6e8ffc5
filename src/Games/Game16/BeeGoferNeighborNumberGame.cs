/*
 * Runs a neighbour-number round: a centre gofer shows a drawn number, and the player must pick the
 * two gofers showing that number minus one and plus one. Start registers the sounds, a fade screen
 * and a click handler for each gofer, then FillGofers deals the numbers. OnGoferClick checks each
 * answer. After two hits it animates the result and spawns stars, and when they finish the round
 * is counted. Between rounds a fade-in/out runs: at full cover the scene's ObjectResetters are
 * reset and FillGofers deals again, and clicks come back only when the fade clears.
 */
using UnityEngine;
using System.Collections.Generic;
using SelbeRio.Visual;
using DG.Tweening;
using SelbeRio.GameUtil;
using System;
using SelbeRio.Sound;
using SelbeRio.Events;
using SelbeRio.Common;
using SelbeRio.Visual.FadeScreen;

namespace Games.Game16
{
	public class BeeGoferNeighborNumberGame : Scripts.InterfaceCaiet4.MainGameScript<ObjectSequence>
	{
		public AudioClip goodFXClip, badFXClip;
		public Transform[] neighborPositions;
		public ParticleSystemCleaner starsFX;
		/// <summary>
		/// gofers[0] is the centre gofer showing the asked number, and every other gofer receives
		/// one of the dealt answer numbers.
		/// </summary>
		public ObjectSequence[] gofers;
		public int toAsk;
		[ReadOnly]
		public int asked;
		public const int MIN = 2;
		public const int MAX = 8;

		public LifeHUD lifeHUD;
		private Randomizer numberRandom;
		private bool canClick;
		private int found;
		/// <summary>
		/// Child index that marks a gofer as already found; clicks on such a gofer are ignored.
		/// </summary>
		private const int TO_FOUND = 2;
		private FadeScreen FSCreen;

		private List<ObjectSequence> goodSelected;

		private SoundManager sManager;
		private SoundClip GoodFXSoundClip, BadFXSoundClip;

		public void Start()
		{
			SoundManager.reset();
			sManager = SoundManager.getInstance();
			GoodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
			BadFXSoundClip = sManager.addSound(badFXClip, "SFX");

			FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
			FSCreen.FadeEvent += FSCreen_FadeEvent;

			numberRandom = new Randomizer(MIN, MAX);
			foreach (ObjectSequence gofer in gofers)
				gofer.gameObject.AddComponent<SequenceMouseEvent> ().MouseEvent += OnGoferClick;

			canClick = true;

			FillGofers();
		}

		private void FSCreen_FadeEvent (FadeScreen target, FadeState state)
		{
			if (state == FadeState.INVISIBLE) 
			{
				canClick = true;
			} else if (state == FadeState.VISIBLE)
			{
				ObjectResetter [] resetters = FindObjectsOfType<ObjectResetter>();
				foreach(ObjectResetter r in resetters)
				{
					r.DoReset();
				}
				FillGofers();
			}
		}

		private void OnGoferClick(ObjectSequence target, MouseEventType type)
		{
			if (type == MouseEventType.MOUSE_PRESS && canClick) 
			{
				if (target.CurrentChildIndex == TO_FOUND)
					return;

				// GetComponentsInChildren includes the gofer's own ObjectSequence at index 0, so
				// [1] is the nested number sequence, and its child index is the number shown.
				ObjectSequence numberSequence = target.GetComponentsInChildren<ObjectSequence> () [1];

				int number = (int)numberSequence.CurrentChildIndex;

				int last_block = numberRandom.randomRule.getLastBlock ();

				// Right when the number is one away from the asked one; asked 5 accepts 4 or 6.
				if (number == last_block - 1 || number == last_block + 1) {
					Instantiate(starsFX, target.transform.position, transform.rotation);

					target.setCurrentChildIndex(TO_FOUND);

					Debug.Log("GOOD!");
					GoodFXSoundClip.Play();
				
					goodSelected.Add(target);

					found++;
					// Once both neighbours are found, every non-centre gofer that was not picked
					// shrinks away and the two found gofers move beside the centre.
					if(found >= 2)
					{
						canClick = false;
						Debug.Log ("MATCH DONE!");
						foreach(ObjectSequence gofer in gofers)
						{
							if(Array.IndexOf(gofers, gofer) != 0 && goodSelected.Contains(gofer) == false)
								gofer.transform.DOScale(0, 0.5f);
						}

						for(int i =0; i<goodSelected.Count; i++)
						{
							ObjectSequence goodNumber = goodSelected[i].GetComponentsInChildren<ObjectSequence>()[1];
							// The smaller neighbour goes to neighborPositions[1] and the larger to
							// [0]; asked 5 sends 4 to [1] and 6 to [0].
							goodSelected[i].transform.DOMove(neighborPositions[goodNumber.CurrentChildIndex == last_block - 1 ? 1 : 0].position,0.5f);
						}

						ParticleSystemCleaner particle = Instantiate(starsFX, gofers[0].transform.position, transform.rotation);
						// The round is counted only when these stars finish, through
						// ParticleSystemDone.
						particle.ParticleSystemDone += BeeGoferNeighborNumberGame_ParticleSystemDone;
					}

					RegisterAnswer(true, target);
				}
				else {
					// Lives drop only when IsUniqueBadAnswer accepts the target; when
					// decreaseLifes leaves none, die(0) runs instead of registering the answer.
					if(IsUniqueBadAnswer(target))
					{
						if(lifeHUD.decreaseLifes() > 0)
						{
							RegisterAnswer(false, target);
							BadFXSoundClip.Play();
							Debug.Log("BAD!");
						}
						else
						{
							die(0);
							canClick = false;
						}
					}
				}
			}
		}

		private void BeeGoferNeighborNumberGame_ParticleSystemDone (ParticleSystemEvent target)
		{
			asked++;
			// After toAsk rounds the game ends with die(1); otherwise a fade runs, and its VISIBLE
			// event resets the scene and refills the gofers.
			if (asked >= toAsk) 
			{
				die(1);
				Debug.Log ("GAME DONE!");
			} else 
			{
				FSCreen.FadeInOut(0.7f, 0.5f);
			}

		}


		public void FillGofers()
		{
			RegisterQuestion(false);

			ObjectSequence this_number = gofers[0].GetComponentsInChildren<ObjectSequence>()[1];
			this_number.setCurrentChildIndex(numberRandom.getRandom());


			// Both correct answers are derived from the number just drawn for the centre gofer.
			int[] neighbors = new int[]{numberRandom.randomRule.getLastBlock() - 1, numberRandom.randomRule.getLastBlock() + 1};
			List<int> goferNumbers = new List<int> ();
			goferNumbers.AddRange (neighbors);

			int places_to_fill = 3;

			// The two neighbours and the asked number are added as blocks on a separate randomizer
			// before the three filler draws.
			Randomizer fillerRandom = new Randomizer(MIN, MAX);
			fillerRandom.randomRule.addBlock (neighbors [0]);
			fillerRandom.randomRule.addBlock (neighbors [1]);
			fillerRandom.randomRule.addBlock (numberRandom.randomRule.getLastBlock ());

			for(int i = 0; i< places_to_fill; i ++)
			{
				goferNumbers.Add(fillerRandom.getRandom());
			}

			// goferNumbers holds five values after the shuffle, handed out in order to the
			// non-centre gofers.
			ArrayUtils.randomizeList(ref goferNumbers);
			int j = 0;
			foreach(ObjectSequence gofer in gofers)
			{
				if(Array.IndexOf(gofers, gofer) != 0)
				{
					// Child index 1 is the unfound look, and TO_FOUND replaces it once the gofer
					// is picked.
					gofer.setCurrentChildIndex(1);
					ObjectSequence number = gofer.GetComponentsInChildren<ObjectSequence>()[1];
					number.setCurrentChildIndex(goferNumbers[j]);
					j ++;
				}
			}

			// Clears the round state so the hit count and the found list start empty.
			found = 0;
			goodSelected = new List<ObjectSequence> ();
		}
	}
}
