/*
 * Runs a counting round in which a generated calc sets how many crayons appear for each term, and
 * the player types the result on a MathKeyboard and presses the check button. A correct answer
 * shows the result crayons and a star effect. When the effect ends, the game is won after toAsk
 * rounds; otherwise a fade builds the next level. canClick blocks input from a success until the
 * fade turns invisible, and the result display's active state marks whether an answer has been
 * typed.
 */
using UnityEngine;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using SelbeRio.Sound;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using MathUtil;
using Scripts.InterfaceCaiet4;

namespace Games.Game8
{
	public class CrayonsCalcGame : MainGameScript<GameObject>
	{
		public AudioClip goodFXClip, badFXClip;
		public Blinker _blinker;
		public ParticleSystemCleaner starsFX;
		public ObjectSequenceNumberDisplay firstTerm, secondTerm, resultTerm;
		public ObjectSequence[] firstCrayonsArray, secondCrayonsArray, resultCrayonsArray;
		public GameObject checkButton;
		/// <summary>
		/// Number of correct rounds needed to win; asked counts them in
		/// CrayonsCalcGame_ParticleSystemDone.
		/// </summary>
		public int toAsk;
		[ReadOnly]
		public int asked;

		public MathKeyboard keyboard;
		public SimpleCalcGenerator simpleCalc;
		public LifeHUD lifeHUD;

		private SimpleCalc _calc;
		private FadeScreen FSCreen;
		private bool canClick = true;
		private Randomizer objRandom;
		private SoundManager sManager;
		private SoundClip GoodFXSoundClip, BadFXSoundClip;

		public void Start()
		{
			SoundManager.reset ();
			sManager = SoundManager.getInstance ();
			GoodFXSoundClip = sManager.addSound(goodFXClip,"SFX");
			BadFXSoundClip = sManager.addSound(badFXClip,"SFX");

			simpleCalc.Configure ();

			keyboard.MathKeyPressed += Keyboard_MathKeyPressed;
			checkButton.AddComponent<MouseEventSystem> ().MouseEvent += DoCheck;

			FSCreen=FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
			FSCreen.FadeEvent+= FSCreen_FadeEvent;
			// Draws from the children of the first crayon only, and the index drawn is applied to
			// every crayon of all three arrays.
			objRandom=new Randomizer (firstCrayonsArray[0].children, false);
			_blinker.blink = true;
			Show (firstCrayonsArray, -1, true);
			Show (secondCrayonsArray, -1, true);
			Show (resultCrayonsArray, -1, true);
			ShowLevel ();
		}

		private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
		{
			if (state == FadeState.INVISIBLE)
			{
				canClick = true;
			}
			if (state == FadeState.SHOW_OBJECT) {
				// The level is rebuilt while the fade covers the screen, hiding every crayon first
				// because Show never turns crayons off by itself.
				Show (firstCrayonsArray, -1, true);
				Show (secondCrayonsArray, -1, true);
				Show (resultCrayonsArray, -1, true);
				ShowLevel ();
			}
		}

		private void DoCheck(GameObject target, MouseEventType type)
		{
			if (type == MouseEventType.MOUSE_CLICK && canClick)
			{
				// The activeSelf test matters because ShowLevel preloads the correct result into
				// resultTerm while hidden, so only a visible, typed value can pass.
				if(resultTerm.currentNumber == _calc.getResult() && resultTerm.gameObject.activeSelf)
				{
					canClick = false;
					Debug.Log ("GOOD!");
					GoodFXSoundClip.Play ();
					ParticleSystemCleaner particle =Instantiate(starsFX, Vector3.zero, this.transform.rotation);
					particle.ParticleSystemDone +=CrayonsCalcGame_ParticleSystemDone;
					Show (resultCrayonsArray, _calc.getResult(), false);
				}
				else
				{
					// With nothing typed the click does nothing and no life is lost.
					if(resultTerm.gameObject.activeSelf)
					{
						// A wrong answer clears and hides the display so the blinker returns; once
						// decreaseLifes gives 0 or less the game ends as lost.
						if (lifeHUD.decreaseLifes() > 0) {
							resultTerm.currentNumber = 0;
							resultTerm.gameObject.SetActive(false);
							Debug.Log ("BAD!");
							BadFXSoundClip.Play ();
						} else {
							canClick = false;
							die (0);
						}
					}
				}
			}
		}

		void CrayonsCalcGame_ParticleSystemDone (ParticleSystemEvent target)
		{
			asked++;
			if(asked>=toAsk)
			{
				die (1);
				Debug.Log ("END GAME!");
				return;
			}
			// The SHOW_OBJECT and INVISIBLE states of this fade, handled in FSCreen_FadeEvent,
			// build the next level and reenable input.
			FSCreen.FadeInOut (0.7f, 0.5f);
		}

		private void Keyboard_MathKeyPressed (MathKeyType keyType, int keyValue, GameObject key)
		{
			if(canClick)
			{
				if (keyType == MathKeyType.NUMBER) {
					resultTerm.gameObject.SetActive (true);
					// keyValue is the key's index in numberKeys, so the first key enters 1, the
					// second 2 and so on.
					resultTerm.currentNumber = keyValue+1;
				} 
				else if (keyType == MathKeyType.DELETE) 
				{
					resultTerm.currentNumber = 0;
					resultTerm.gameObject.SetActive (false);
				}
			}
		}
		public void Update(){
			if (canClick) {
				// While input is locked the blinker keeps its last state.
				_blinker.gameObject.SetActive (!resultTerm.gameObject.activeSelf);
			}
		}

		void ShowLevel()
		{
			_calc=simpleCalc.GenerateCalc(true);
			firstTerm.currentNumber = _calc.FirstTerm;
			secondTerm.currentNumber = _calc.SecondTerm;
			resultTerm.currentNumber = _calc.getResult();
			resultTerm.gameObject.SetActive (false);
			// One draw per level; Show reads it back through getLastBlock, so every crayon shown
			// in this level gets the same child index.
			objRandom.getRandom (false);
			Show (firstCrayonsArray, _calc.FirstTerm, false);
			Show (secondCrayonsArray, _calc.SecondTerm, false);
			Debug.Log (_calc);
		}

		void Show(ObjectSequence[] refArray,int count, bool hideAll=false)
		{
			if (hideAll) {
				for (int i = 0; i < refArray.Length; i++) {
					refArray [i].gameObject.SetActive (false);
				}
			}
			else
			{
				// Only the first count entries are turned on, so count must not exceed the array
				// length; FirstTerm 3 turns on entries 0 to 2 and leaves the rest as the last
				// hide-all set them.
				for (int i = 0; i < count; i++) {
					refArray [i].gameObject.SetActive (true);
					refArray [i].setCurrentChildIndex (objRandom.randomRule.getLastBlock ());
				}
			}
		}
	}
}
