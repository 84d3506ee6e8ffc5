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
			foreach (ObjectSequence g in gofers)
				g.gameObject.AddComponent<SequenceMouseEvent> ().MouseEvent += OnGoferClick;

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

				ObjectSequence getNumber = target.GetComponentsInChildren<ObjectSequence> () [1];

				int number = (int)getNumber.CurrentChildIndex;

				int last_block = numberRandom.randomRule.getLastBlock ();

				if (number == last_block - 1 || number == last_block + 1) {
					Instantiate(starsFX, target.transform.position, transform.rotation);

					target.setCurrentChildIndex(TO_FOUND);

					Debug.Log("GOOD!");
					GoodFXSoundClip.Play();
				
					goodSelected.Add(target);

					found++;
					if(found >= 2)
					{
						canClick = false;
						Debug.Log ("MATCH DONE!");
						foreach(ObjectSequence g in gofers)
						{
							if(Array.IndexOf(gofers, g) != 0 && goodSelected.Contains(g) == false)
								g.transform.DOScale(0, 0.5f);
						}

						for(int i =0; i<goodSelected.Count; i++)
						{
							ObjectSequence s = goodSelected[i].GetComponentsInChildren<ObjectSequence>()[1];
							goodSelected[i].transform.DOMove(neighborPositions[s.CurrentChildIndex == last_block - 1 ? 1 : 0].position,0.5f);
						}

						ParticleSystemCleaner c = Instantiate(starsFX, gofers[0].transform.position, transform.rotation);
						c.ParticleSystemDone += BeeGoferNeighborNumberGame_ParticleSystemDone;
					}

					RegisterAnswer(true, target);
				}
				else {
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


			int[] neighbors = new int[]{numberRandom.randomRule.getLastBlock() - 1, numberRandom.randomRule.getLastBlock() + 1};
			List<int> px = new List<int> ();
			px.AddRange (neighbors);

			int places_to_fill = 3;

			Randomizer pxR = new Randomizer(MIN, MAX);
			pxR.randomRule.addBlock (neighbors [0]);
			pxR.randomRule.addBlock (neighbors [1]);
			pxR.randomRule.addBlock (numberRandom.randomRule.getLastBlock ());

			for(int i = 0; i< places_to_fill; i ++)
			{
				px.Add(pxR.getRandom());
			}

			ArrayUtils.randomizeList(ref px);
			int j = 0;
			foreach(ObjectSequence g in gofers)
			{
				if(Array.IndexOf(gofers, g) != 0)
				{
					g.setCurrentChildIndex(1);
					ObjectSequence number = g.GetComponentsInChildren<ObjectSequence>()[1];
					number.setCurrentChildIndex(px[j]);
					j ++;
				}
			}

			found = 0;
			goodSelected = new List<ObjectSequence> ();
		}
	}
}
