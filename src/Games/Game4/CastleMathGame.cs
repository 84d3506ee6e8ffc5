/*
 * Runs a make-ten addition game. Start builds the nine sums 1 + 9 through 9 + 1, shuffles them and
 * asks one. Ask shows the first term as a number and as that many symbols on a crown or shield,
 * leaving the second number hidden. The arrow buttons reveal and step the bottom number, and
 * Update keeps one bottom symbol visible per unit of it. A correct check plays stars and, when
 * they finish, counts the question and either ends the game or fades to the next one; a wrong
 * check costs a life and resets the bottom side, and losing the last life ends the game.
 */
using UnityEngine;
using System.Linq;
using SelbeRio.Events;
using SelbeRio.Visual.FadeScreen;
using Scripts.InterfaceCaiet4;
using SelbeRio.Common;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;

namespace Games.Game4 {
	[System.Serializable]
	public class CastleCalc{

		public int firstTerm;
		public int secondTerm;

		public CastleCalc(int firstTerm, int secondTerm){
			this.firstTerm = firstTerm;
			this.secondTerm = secondTerm;
		}

		public string Calc{
			get{
				// Builds text such as "3 + 7" from terms 3 and 7; Ask logs it.
				return firstTerm.ToString() + " + " + secondTerm.ToString();
			}
		}

	}

	public class CastleMathGame : MainGameScript<GameObject> {

		public AudioClip goodFXClip, badFXClip;

		public ParticleSystemCleaner starsFX;

		public Transform elementPosition1, elementPosition2;

		public GameObject crown, shield;

		public ObjectSequence[] simbols;

		public ObjectSequence character;

		public ObjectSequence topNumber, bottomNumber;

		public GameObject checkButton;

		public GameObject[] buttons;

		public int toAsk;
		[ReadOnly]
		public int asked;

		public CastleCalc[] allCalcs;

		public LifeHUD lifeHUD;

		Randomizer calcRandom;

		FadeScreen FSCreen;
		
		GameObject element1, element2;

		ObjectSequence[] bottomElementsShapes;
		ObjectSequence[] upElementsShapes;

		bool canClick = true;

		SoundManager sManager;
		SoundClip GoodFXSoundClip, BadFXSoundClip;

		int currentSimbol;

		[SerializeField]
		int currentElementIndex = -1;

		// Use this for initialization
		public void Start () {

			SoundManager.reset (); //Reset sound 
			
			sManager = SoundManager.getInstance (); //Get instance of sound
			
			GoodFXSoundClip = sManager.addSound (goodFXClip, "SFX"); //Add sound by audio clip
			
			BadFXSoundClip = sManager.addSound (badFXClip, "SFX"); //Add sound

			foreach(GameObject button in buttons){
			
				button.AddComponent<MouseEventSystem>().MouseEvent += OnButtonClick;;
			
			}

			//Add event to button
			checkButton.AddComponent<MouseEventSystem>().MouseEvent += DoCheck;

			FSCreen = FadeScreen.CreateFadeScreen (FadeState.INVISIBLE, "foreground9");
			FSCreen.FadeEvent += FSCreen_FadeEvent;

			// GenerateCalcs leaves slot 0 empty, so Skip(1) drops it and nine sums remain, 1 + 9
			// through 9 + 1.
			allCalcs = GenerateCalcs ().Skip<CastleCalc>(1).ToArray ();

			ArrayUtils.randomize (ref allCalcs);

			calcRandom = new Randomizer (allCalcs, false);

			currentElementIndex = -1;

			Ask();

		}

		void FSCreen_FadeEvent (FadeScreen target, FadeState state)
		{

			if (state == FadeState.INVISIBLE) {

				canClick = true;
				currentElementIndex = -1;

			} else if (state == FadeState.FULLY_VISIBLE) {

				//Destroy current elements
				foreach(ObjectSequence shape in bottomElementsShapes){

					Destroy(shape.gameObject);

				}

				foreach(ObjectSequence shape in upElementsShapes){

					Destroy(shape.gameObject);
					
				}

				Ask();

			}

		}

		void DoCheck(GameObject target, MouseEventType type){

			if (type == MouseEventType.MOUSE_CLICKED && canClick) {
			

				// Child index 3 stands for 4, so with a top of 6 the check passes only when the
				// bottom shows index 3.
				int topValue = (int)topNumber.CurrentChildIndex + 1;//The index of a child in a sequence start from 0.
				int bottomValue = (int)bottomNumber.CurrentChildIndex + 1;//The index of a child in a sequence start from 0.
				int targetSum = 10;

				if(topValue + bottomValue == targetSum){
					
					canClick = false;

					Debug.Log("GOOD!");
					
					GoodFXSoundClip.Play();
					
					// The question is counted only when the stars' particle system reports it is
					// done, in CastleMathGame_ParticleSystemDone.
					Instantiate(starsFX, Vector3.zero, transform.rotation).ParticleSystemDone += CastleMathGame_ParticleSystemDone;

				}else{

					if(lifeHUD.decreaseLifes () > 0){//Check if there are lifes 



						// Returns the bottom side to its hidden start: index 0, no symbols shown,
						// and the check button hidden until an arrow is pressed again.
						bottomNumber.setCurrentChildIndex(0);

						bottomNumber.gameObject.SetActive(false);

						currentElementIndex = -1;

						foreach(ObjectSequence obj in bottomElementsShapes){
							
							obj.gameObject.SetActive(false);
							
						}

						checkButton.SetActive(false);

						BadFXSoundClip.Play();

						Debug.Log("BAD!");

					}else{

						canClick = false;

						die(0);

					}

				}
			
			}
		
		}

		void CastleMathGame_ParticleSystemDone (ParticleSystemEvent target)
		{

			asked ++;

			if(asked >= toAsk){
			
				die(1);
			
				Debug.Log("END GAME!");
			
				return;
			
			}

			FSCreen.FadeInOut(0.7f, 0.5f);

		}

		void Ask(){

			CastleCalc askedCalc = allCalcs[calcRandom.getRandom(false)];

			// Child indices start at 0, so a first term of 6 shows child 5.
			topNumber.setCurrentChildIndex(askedCalc.firstTerm - 1);
			bottomNumber.setCurrentChildIndex(0);

			bottomNumber.gameObject.SetActive(false);
			checkButton.SetActive(false);

			character.setRandomCurrentChildIndex();

			// Characters 0 and 1 draw symbol 0 or 1 and the others symbol 2 or 3, since
			// Random.Range excludes its int maximum.
			if(character.CurrentChildIndex == 0 || character.CurrentChildIndex == 1){
				currentSimbol = Random.Range(0, 2);
			}else{
				currentSimbol = Random.Range(2, 4);
			}

			foreach(ObjectSequence symbol in simbols){
				symbol.setCurrentChildIndex(currentSimbol);
			}

			// Character 2 carries a shield; every other character a crown.
			GameObject character_pref = (character.CurrentChildIndex == 2) ? shield : crown;

			if(element1 != null){
				Destroy(element1.gameObject);
			}

			if(element2 != null){
				Destroy(element2.gameObject);
			}
		
			element1 = Instantiate(character_pref);
			element2 = Instantiate(character_pref);

			element1.transform.position = elementPosition1.position;
			element2.transform.position = elementPosition2.position;

			upElementsShapes = element1.transform.GetComponentsInChildren<ObjectSequence>(true);
			bottomElementsShapes = element2.transform.GetComponentsInChildren<ObjectSequence>(true);

			foreach(ObjectSequence obj in bottomElementsShapes){

				obj.gameObject.SetActive(false);
				obj.setCurrentChildIndex(currentSimbol);

			}

			foreach(ObjectSequence obj in upElementsShapes){

				obj.gameObject.SetActive(false);
				obj.setCurrentChildIndex(currentSimbol);
			}

			// Shows firstTerm top symbols, so the prefab needs at least nine ObjectSequence
			// children to cover a first term of 9.
			for(int o = 0; o < askedCalc.firstTerm; o ++){

				upElementsShapes[o].gameObject.SetActive(true);

			}

			Debug.Log(askedCalc.Calc);
		}

		CastleCalc[] GenerateCalcs(){

			int max = 10;

			CastleCalc[] allCalcs = new CastleCalc[max];

			for(int c = 1; c < allCalcs.Length; c ++){

				int first = c;
				int second = max - c;

				allCalcs[c] = new CastleCalc(first, second);

			}

			return allCalcs;
		}

		public void Update(){
		
			// buttons[0] adds 1 and buttons[1] subtracts 1 (see OnButtonClick), so up shows while
			// the bottom is below index 8, value 9, and down while it is above index 0.
			buttons[0].SetActive(bottomNumber.CurrentChildIndex < 8 && canClick);
			buttons[1].SetActive(bottomNumber.CurrentChildIndex > 0 && canClick);

			if(canClick && bottomElementsShapes.Length > 0){
			
				for(int b = 0; b < bottomElementsShapes.Length; b ++){
			
					// With currentElementIndex 3, symbols 0 to 3 are active: four symbols to match
					// a bottom value of 4.
					bottomElementsShapes[b].gameObject.SetActive(b <= currentElementIndex);
			
				}

			}

		}
		
		void OnButtonClick(GameObject target, MouseEventType type){
		
			if(type == MouseEventType.MOUSE_CLICKED && canClick){
			
				int target_index = System.Array.IndexOf(buttons, target);

				checkButton.SetActive(true);

				Add(target_index == 0 ? 1 : -1);

			}
			
		}

		//Add to number sequence
		public void Add(int side){
			
			// The first press of either arrow only reveals the bottom number at index 0, value 1,
			// as set by Ask or a wrong check, and raises currentElementIndex from -1 to 0 so one
			// symbol shows.
			if(bottomNumber.gameObject.activeSelf == false){
			
				bottomNumber.gameObject.SetActive(true);

				currentElementIndex ++;
	
				return;
			
			}
			
			int seq_index = (int)bottomNumber.CurrentChildIndex;

			seq_index += side;
			
			// Clamps the index to the sequence's children, so pressing down at index 0 stays at 0.
			if(seq_index < 0){
				seq_index = 0;
			}
			
			if(seq_index >= bottomNumber.children.Length - 1){
				seq_index = bottomNumber.children.Length - 1;
			}
			
			bottomNumber.setCurrentChildIndex(seq_index);

			// currentElementIndex follows the number by the same step and is floored at 0 so at
			// least one symbol stays shown.
			currentElementIndex += side;

			if(currentElementIndex < 0)
				currentElementIndex = 0;
	
		}

	}
}
