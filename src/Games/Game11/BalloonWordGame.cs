/*
 * Runs an ordering puzzle: a balloon shows a random variant, and every cloud shows that variant
 * with a numbered inner part in shuffled order. The player swaps clouds two at a time until the
 * parts are in order, then presses check. Ask picks the variant, spawns the balloon, assigns part
 * numbers and plays its voice clip. OnCloudClick and Swap handle selection and movement, and
 * DoCheck relies on IsGoodOrder. A correct check flies the balloon up and, after the stars, ends
 * with die(1) or fades; at TRANSPARENCY_MAX the balloon is destroyed and Ask runs again.
 */
using System.Collections.Generic;
using System.Linq;
using Scripts.InterfaceCaiet4;
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using UnityEngine;

namespace Games.Game11
{
	public class BalloonWordGame : MainGameScript<GameObject>
	{
		/// <summary>
		/// Number to ask
		/// </summary>
		public int toAsk;
		/// <summary>
		/// Number asked
		/// </summary>
		[ReadOnly]
		public int asked;

		public AudioClip goodFXClip;
		
		public AudioClip badFXClip;

		public AudioClip[] Clips;

		public ParticleSystemCleaner starsFX;

		public GameObject ballonPrefab;

		public GameObject relistenButton;

		public ObjectSequence[] clouds;

		public GameObject checkButton;

		public LifeHUD lifeHUD;

		private Randomizer ballonObjectRandom;

		private GameObject ballon;

		private FadeScreen FSCreen;

		private Transform clickedCloud;

		private SoundManager sManager;

		private List<SoundClip> SoundClips;

		private SoundClip GoodFXSoundClip;
		
		private SoundClip BadFXSoundClip;
		private bool canClick = true;

		public void Start()
		{
			SoundManager.reset();

			sManager = SoundManager.getInstance();
			SoundClips = sManager.addSounds(Clips, "VOICE");
			GoodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
			BadFXSoundClip = sManager.addSound(badFXClip, "SFX");

			FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
			FSCreen.FadeEvent += FSCreen_FadeEvent;

			// Variants are the children of the prefab's second ObjectSequence. The chosen index
			// also picks the entry in SoundClips in PlayQ, so Clips must follow the same order.
			ballonObjectRandom = new Randomizer(ballonPrefab.GetComponentsInChildren<ObjectSequence>()[1].children);

			foreach (ObjectSequence cloud in clouds)
			{
				cloud.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnCloudClick;
			}

			relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;
			checkButton.AddComponent<MouseEventSystem>().MouseEvent += DoCheck;

			Ask();
		}

		private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
		{
			if(state == FadeState.INVISIBLE)
			{
				canClick = true;
			}
			else if(state == FadeState.TRANSPARENCY_MAX)
			{
				if(ballon)
				{
					Destroy(ballon.gameObject);
				}

				Ask();
			}
		}

		private void DoRelisten(GameObject target, MouseEventType type)
		{
			if(type == MouseEventType.CLICK && canClick)
			{
				PlayQ();
			}
		}

		private void DoCheck(GameObject target, MouseEventType type)
		{
			if(type == MouseEventType.CLICK && canClick)
			{
				
				if(IsGoodOrder())
				{
					canClick = false;

					Debug.Log("GOOD!");

					GoodFXSoundClip.Play();

					
					// Tweens the balloon to world y = 10 over one second.
					ballon.transform.DOMoveY(10, 1);

					Instantiate(starsFX, Vector3.zero, transform.rotation).ParticleSystemDone += BalloonWordGame_ParticleSystemDone;
				}
				else
				{
					if(lifeHUD.decreaseLifes() > 0)
					{
						BadFXSoundClip.Play();

						Debug.Log("BAD!");

						// Hiding the check button forces at least one swap before the next check,
						// since Swap's completion shows it again.
						checkButton.gameObject.SetActive(false);
					}
					else
					{
						canClick = false;
						die(0);
					}
				}
			}
		}

		private void BalloonWordGame_ParticleSystemDone(ParticleSystemEvent target)
		{
			asked++;
			if(asked>= toAsk)
			{
				Debug.Log("END GAME!");
				
				die(1);
			}
			else
			{
				FSCreen.FadeInOut(0.7f, 0.5f);
			}
		}

		private bool IsGoodOrder()
		{
			List<ObjectSequence> sortedClouds = new List<ObjectSequence>();

			sortedClouds.AddRange(clouds);

			Vector3 cal = new Vector3(-12, -3.75f, 0);
			// Clouds are ranked by the distance of their local position from cal. A cloud at (-8,
			// -3.75) lies 4 away and comes before one at (-4, -3.75), which lies 8 away.
			sortedClouds = SortByDistance(sortedClouds, cal);

			for (int i = 0; i < sortedClouds.Count; i++)
			{
				// The inner sequence at index 1 holds the part number Ask assigned. The order is
				// right when the k-th nearest cloud holds part k.
				ObjectSequence cloud = sortedClouds[i].GetComponentsInChildren<ObjectSequence>()[1];
				if(cloud.CurrentChildIndex != i)
				{
					return false;
				}
			}

			return true;
		}

		public List<ObjectSequence> SortByDistance(List<ObjectSequence> objects, Vector3 mesureFrom)
		{
			return objects.OrderBy(x => Vector3.Distance(x.transform.localPosition,mesureFrom)).ToList();
		}

		private void OnCloudClick(ObjectSequence target, MouseEventType type)
		{
			if(type == MouseEventType.CLICK && canClick)
			{
				// Child 0 marks the selection. The first click stores the cloud and the second
				// click swaps with it.
				target.transform.GetChild(0).gameObject.SetActive(true);
				
				if(clickedCloud!= null)
				{
					Swap(clickedCloud, target.transform);
				}
				else
				{
					clickedCloud = target.transform;
				}
			}
		}

		private void Swap(Transform t1, Transform t2)
		{

			canClick = false;

			Vector3 t1Pos = t1.position;
			Vector3 t2Pos = t2.position;

			int t1Sibling = t1.GetSiblingIndex();
			int t2Sibling = t2.GetSiblingIndex();
			// Sibling indices are exchanged along with the positions.
			t1.transform.SetSiblingIndex(t2Sibling);
			t2.transform.SetSiblingIndex(t1Sibling);


			t1.transform.DOMove(t2Pos,0.25f);

			// Both tweens last 0.25 s. Only the second one's completion clears both marks and the
			// selection, reopens input and shows the check button again.
			t2.transform.DOMove(t1Pos,0.25f).OnComplete(() =>
				{
					t1.GetChild(0).gameObject.SetActive(false);
					t2.GetChild(0).gameObject.SetActive(false);
					clickedCloud = null;
					canClick = true;
					checkButton.gameObject.SetActive(true);
				});
		}

		private void Ask()
		{
			int ballonChildIndex = ballonObjectRandom.getRandom();

			ballon = Instantiate(ballonPrefab);
			ObjectSequence anim = ballon.GetComponentsInChildren<ObjectSequence>()[1];
			anim.setCurrentChildIndex(ballonChildIndex);

			bool goodOrder = false;

			// Shuffling the array changes which cloud gets which part number, not where the clouds
			// sit. The loop repeats while the result is already solved, so it needs at least two
			// clouds.
			while(!goodOrder)
			{
				goodOrder = true;

				ArrayUtils.randomize(ref clouds);
				
				for (int i = 0; i < clouds.Length; i++)
				{
					// Every cloud shows the chosen variant, and after the shuffle clouds[i]
					// carries part i.
					clouds[i].setCurrentChildIndex(ballonChildIndex);
					ObjectSequence seq  = clouds[i].CurrentChild.GetComponent<ObjectSequence>();
					seq.setCurrentChildIndex( i );
				}

				if (IsGoodOrder())
				{
					goodOrder = false;
				}
			}

			Debug.Log(string.Format("Asking for: {0}",  anim.CurrentChild.name));
			PlayQ();
		}

		private void PlayQ()
		{
			// Plays the current clip only when it is not already playing, so repeated relisten
			// clicks do not stack.
			if(!sManager.IsPlaying(SoundClips[ballonObjectRandom.randomRule.getLastBlock()]))
			sManager.Play(SoundClips[ballonObjectRandom.randomRule.getLastBlock()]);
		}
	}
}
