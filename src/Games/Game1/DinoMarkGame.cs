/*
 * Runs a counting round: a random child of dino is shown, that many matching marks are scattered
 * over preset positions, and the player clicks the button whose name ends with the mark count.
 * Start registers sounds and click handlers and asks the first question, and AskQ rebuilds the
 * marks for each round. A correct click runs DoGoodAnim, which either fades into the next AskQ or
 * ends with die(1). Wrong clicks cost a life, and losing the last one ends with die(0). canClick
 * is cleared on any ending click, and only AskQ sets it again.
 */
using System.Collections;
using System.Collections.Generic;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using Scripts.InterfaceCaiet4;
using UnityEngine;
namespace Games.Game1
{

	public class DinoMarkGame : MainGameScript<GameObject>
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

		private Randomizer numberRandom = new Randomizer(8, 10, false);

		private Randomizer dinoRandom;

		private Randomizer positionRandom;

		public AudioClip goodFXClip;
		
		public AudioClip badFXClip;

		public ParticleSystemCleaner starsFX;

		public Transform[] markPositions;

		public ObjectSequence markPrefab;

		public ObjectSequence dino;

		public GameObject[] buttons;

		public LifeHUD lifeHUD;

		private FadeScreen FSCreen;

		private List<ObjectSequence> spawnedMarks;

		private SoundManager sManager;

		private SoundClip GoodFXSoundClip;
		
		private SoundClip BadFXSoundClip;
		
		private int markCount;

		private List<GameObject> badButtons;

		private bool canClick = true;
		// Use this for initialization
		public void Start()
		{

			FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
			
			SoundManager.reset();

			sManager = SoundManager.getInstance();
			GoodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
			BadFXSoundClip = sManager.addSound(badFXClip, "SFX");

			dinoRandom = new Randomizer(dino.children);

			foreach (GameObject button in buttons)
			{
				button.GetOrAddComponent<MouseEventSystem>().MouseEvent += doButtonClick;
			}

			AskQ();
		}

		private void doButtonClick(GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.CLICK && canClick)
			{
				// Matches by name suffix: with markCount 9, a button named Button9 is the correct
				// one.
				if(target.name.EndsWith(markCount.ToString()))
				{
					RegisterAnswer(true, target);
					StartCoroutine(DoGoodAnim(target));
					GoodFXSoundClip.Play();
					canClick = false;
				}
				else if(IsUniqueBadAnswer(target))
				{
					// decreaseLifes gives the lives left. A positive value keeps the round going
					// and records the button; otherwise the game ends as lost.
					if(lifeHUD.decreaseLifes() > 0)
					{
						badButtons.Add(target);
						Debug.Log("bad click");
						BadFXSoundClip.Play();
						RegisterAnswer(false, target);
					}
					else
					{
						canClick = false;
						die(0);
					}
				}

				
				
				
			}
		}

		private IEnumerator DoGoodAnim(GameObject target)
		{
			Instantiate(starsFX, target.transform.position, Quaternion.identity);

			yield return new WaitForSeconds(0.5f);

			// AskQ has already counted the current round in asked, so with toAsk 3 the game ends
			// on the correct answer to the third question.
			if(asked<toAsk)
			{

				FSCreen.FadeInOut(0.7f, 0.5f);

				// The 0.7 s wait matches the first FadeInOut argument, so the next round is built
				// only after that delay.
				yield return new WaitForSeconds(0.7f);

				AskQ();
			}
			else
			{
				yield return new WaitForSeconds(1f);

				Debug.Log("end game good!");
				
				die(1);
			}
		}

		private void AskQ()
		{
			badButtons = new List<GameObject>();

			// Recreated each round, it draws the indices into markPositions used for the marks
			// below.
			positionRandom = new Randomizer(markPositions);

			markCount = numberRandom.getRandom();

			dino.setCurrentChildIndex(dinoRandom.getRandom());

			if(spawnedMarks != null)
			{

				for (int i = 0; i < spawnedMarks.Count; i++)
				{
					Destroy(spawnedMarks[i].gameObject);
				}
			}

			spawnedMarks = new List<ObjectSequence>();

			for (int i = 0; i < markCount; i++)
			{
				ObjectSequence spwnedMark = Instantiate(markPrefab);

				// Each mark takes the dino's current child index, so the marks show the same
				// variant as the dino.
				spwnedMark.CurrentChildIndex = dino.CurrentChildIndex;

				spwnedMark.transform.position = markPositions[positionRandom.getRandom()].position;

				spawnedMarks.Add(spwnedMark);
			}
			asked++;

			canClick = true;

			Debug.Log(markCount);

			RegisterQuestion();
		}
	}
}
