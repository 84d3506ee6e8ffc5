/*
 * Runs subtraction rounds with crayons. ShowLevel shows a generated calculation, activates as many
 * crayons as the first term and covers the first second-term crayons with lines. The player types
 * the difference on the MathKeyboard and presses check. A right answer shows the result crayons
 * and plays stars, and when the particles finish the game is either won or a fade starts. The
 * fade's TRANSPARENCY_MAX event builds the next level and its INVISIBLE event reopens input, while
 * wrong answers cost lives until die(0).
 */
using System.Collections.Generic;
using Scripts.InterfaceCaiet4;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using MathUtil;
using UnityEngine;

namespace Games.Game10
{
	public class ObjectSubstractionCalcGame : MainGameScript<int>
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

		public Blinker _blinker;

		public GameObject line;

		public ParticleSystemCleaner starsFX;

		public ObjectSequenceNumberDisplay firstTerm;
		
		public ObjectSequenceNumberDisplay secondTerm;
		
		public ObjectSequenceNumberDisplay resultTerm;

		public ObjectSequence[] firstCrayonsArray;

		public ObjectSequence[] resultCrayonsArray;

		public GameObject checkButton;

		public MathKeyboard keyboard;

		public SimpleCalcGenerator simpleCalc;
		
		public LifeHUD lifeHUD;

		private SimpleCalc _calc;

		private FadeScreen FSCreen;

		private Randomizer objRandom;

		private List<GameObject> spawnedLines;

		private SoundManager sManager;

		private SoundClip GoodFXSoundClip;

		private SoundClip BadFXSoundClip;

		private bool canClick = true;

		public void Start()
		{
			SoundManager.reset();

			sManager = SoundManager.getInstance();
			GoodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
			BadFXSoundClip = sManager.addSound(badFXClip, "SFX");

			simpleCalc.Configure();

			keyboard.MathKeyPressed += Keyboard_MathKeyPressed;

			checkButton.AddComponent<MouseEventSystem>().MouseEvent += DoCheck;

			FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
			FSCreen.FadeEvent += FSCreen_FadeEvent;

			// The crayon look is drawn from the first crayon's children, so every crayon in both
			// arrays needs the same children in the same order.
			objRandom = new Randomizer(firstCrayonsArray[0].children);

			_blinker.blink = true;

			spawnedLines = new List<GameObject>();

			DoReset();

			ShowLevel();
		}

		private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
		{
			if(state == FadeState.INVISIBLE)
			{
				canClick = true;
			}
			else if(state == FadeState.TRANSPARENCY_MAX)
			{
				DoReset();

				ShowLevel();
			}
		}

		private void DoReset()
		{
			
			if(spawnedLines.Count > 0)
			{
				foreach (var item in spawnedLines)
				{
					Destroy(item.gameObject);
				}
			}

			foreach (var crayonObject in firstCrayonsArray)
			{
				crayonObject.gameObject.SetActive(false);
			}

			foreach (var crayonObject in resultCrayonsArray)
			{
				crayonObject.gameObject.SetActive(false);
			}
		}
		private void DoCheck(GameObject target, MouseEventType type)
		{
			if(type == MouseEventType.CLICK && canClick)
			{
				if(resultTerm.currentNumber == _calc.getResult())
				{
					canClick = false;

					GoodFXSoundClip.Play();

					Instantiate(starsFX, Vector3.zero, transform.rotation).ParticleSystemDone += ObjectSubstractionCalcGame_ParticleSystemDone;

					// Result crayons reuse objRandom's last pick, so they match ShowLevel's look.
					// For example, 7 - 3 activates resultCrayonsArray[0] to [3].
					for (int i = 0; i < _calc.getResult(); i++)
					{
						resultCrayonsArray[i].gameObject.SetActive(true);

						resultCrayonsArray[i].setCurrentChildIndex(objRandom.randomRule.getLastBlock());


					}
				}
				else
				{
					if(lifeHUD.decreaseLifes() > 0)
					{
						// After a wrong check the typed number is cleared and hidden, which brings
						// the blinker back through Update.
						resultTerm.currentNumber = 0;

						resultTerm.gameObject.SetActive(false);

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

		private void ObjectSubstractionCalcGame_ParticleSystemDone(ParticleSystemEvent target)
		{
			// Here asked counts solved rounds, so with toAsk 5 the fifth correct answer ends the
			// game with die(1).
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

		private void Keyboard_MathKeyPressed(MathKeyType keyType, int keyValue, GameObject key)
		{
			if(canClick)
			{
				if(keyType == MathKeyType.NUMBER)
				{
					resultTerm.gameObject.SetActive(true);

					// keyValue is shifted by one, so a key reporting 0 shows 1. Each press
					// replaces the number rather than appending a digit.
					resultTerm.currentNumber = keyValue + 1 ;

				}
				else if(keyType == MathKeyType.DELETE)
				{
					resultTerm.currentNumber = 0;

					resultTerm.gameObject.SetActive(false);
					

				}
			}
		}

		public void Update()
		{
			if(canClick)
			{
			// While input is open, the blinker shows only when no answer is displayed. While
			// canClick is false, it keeps its last state.
			_blinker.gameObject.SetActive(!resultTerm.gameObject.activeSelf);
			}
		}

		private void ShowLevel()
		{
			_calc = simpleCalc.GenerateCalc(true);

			firstTerm.currentNumber = _calc.FirstTerm;

			secondTerm.currentNumber = _calc.SecondTerm;

			resultTerm.gameObject.SetActive(false);

			// This is one draw per level; getLastBlock below returns that same pick for every
			// crayon.
			objRandom.getRandom();

			spawnedLines = new List<GameObject>();

			for (int i = 0; i < _calc.FirstTerm; i++)
			{
				firstCrayonsArray[i].gameObject.SetActive(true);

				firstCrayonsArray[i].setCurrentChildIndex(objRandom.randomRule.getLastBlock());

				// Lines cover the first SecondTerm crayons: for 7 - 3, crayons 0 to 6 show and
				// lines sit on 0, 1 and 2.
				if(i < _calc.SecondTerm)
				{
					spawnedLines.Add(Instantiate(line, firstCrayonsArray[i].transform.position, transform.rotation));
				}
			}

			Debug.Log(_calc);

		}

	}
}
