using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelbeRio.Visual.FadeScreen;
using Scripts.InterfaceCaiet4;
using SelbeRio.Common;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Events;
using SelbeRio.Visual;

namespace Games.Game2 {
	public class DinoEggGame : MainGameScript<int> {


		public AudioClip goodFXClip, badFXClip;

		public AudioClip[] Clips;		

		public ParticleSystemCleaner starsFX, poofFX;		

		public Transform[] eggsOPositions;		

		public GameObject checkButton;	

		public ObjectSequence openEggPrefab;

		public DinoEgg eggPrefab;

		public GameObject relistenButton;


		public int rounds;
		[ReadOnly]
		public int currentRound;

		public int goodEggsMin, goodEggsMax;


		FadeScreen FSCreen;

		public LifeHUD lifeHUD;

		int currentSelectedEggType = -1;
		Randomizer eggTypeRandom;

		List<ObjectSequence> spawnedEggs;
		List<ObjectSequence> spawnedOpenEggs;

		bool canClick = true;

		int spawnedGoodEggs = -1;

		SoundManager sManager;
		SoundClip goodFXClip_, badFXClip_;

		List<SoundClip> soundClips;
		
		// Use this for initialization
		public void Start(){
			SoundManager.reset (); //Reset sound 

			sManager = SoundManager.getInstance (); //Get instance of sound

			goodFXClip_ = sManager.addSound (goodFXClip, "SFX"); //Add sound by audio clip

			badFXClip_ = sManager.addSound (badFXClip, "SFX"); //Add sound

			soundClips = sManager.addSounds (Clips, "VOICE"); //Add all sounds by clips

			eggTypeRandom = new Randomizer (eggPrefab.children, false); //Get a Randomizer to get a random egg type (about the children of the egg prefab)

			//Create fade screen
			FSCreen = FadeScreen.CreateFadeScreen (FadeState.INVISIBLE, "foreground9");
			FSCreen.FadeEvent += FSCreen_FadeEvent;

			//Add event on check button
			checkButton.AddComponent<MouseEventSystem> ().MouseEvent += DoCheck;
			relistenButton.AddComponent<MouseEventSystem> ().MouseEvent += DoRelisten;

			ShowLevel();
		}

		void DoCheck(GameObject target, MouseEventType type){

			if (type == MouseEventType.MOUSE_CLICKED && canClick) {

				if (HasGoodUnselectedEggs () || GetBadSelected () != null) {
					
					if (lifeHUD.decreaseLifes() > 0) {
						
						Debug.Log ("BAD....Has unselected good eggs!");
						
						badFXClip_.Play();
						
						UnselectAll ();
						
					} else {

						canClick = false;
						die(0);
					}
					
				} else {

					canClick = false;

					Debug.Log ("GOOD!");
				
					goodFXClip_.Play();
				
					Instantiate (starsFX, target.transform.position, Quaternion.identity);
				
					StartCoroutine (OpenEggs ());
				}

			}

		}

		IEnumerator OpenEggs(){
			
			float delay = 0.1f;
			
			DinoEgg[] allEggs = FindObjectsOfType<DinoEgg> ();
			
			foreach (DinoEgg egg in allEggs) {
				
				if(egg.isGoodEgg){
				
					Instantiate (starsFX, egg.transform.position, Quaternion.identity);
				
					ObjectSequence openEgg = Instantiate (openEggPrefab, egg.transform.position, Quaternion.identity);

					spawnedOpenEggs.Add(openEgg);
				
					Destroy(egg.gameObject);
					
					yield return new WaitForSeconds(delay);
				
				}
				
			}
			
			yield return new WaitForSeconds (1.0f);
			
			StartCoroutine(HideAllEggs());
			
		}

		bool HasGoodUnselectedEggs(){

			DinoEgg[] allEggs = FindObjectsOfType<DinoEgg> ();

			foreach (DinoEgg egg in allEggs) {
				
				if(egg.isGoodEgg && !egg.selected){
					
					return true;
					
				}
				
			}

			return false;

		}

		DinoEgg GetBadSelected(){
			DinoEgg[] allEggs = FindObjectsOfType<DinoEgg> ();			

			foreach (DinoEgg egg in allEggs) {
				
				if(egg.selected && !egg.isGoodEgg){
					return egg;
				}
				
			}

			return null;

		}

		void UnselectAll(){

			DinoEgg[] allEggs = FindObjectsOfType<DinoEgg> ();
			
			foreach (DinoEgg egg in allEggs) {
				
				egg.HideBorder();
			}

		}

		void DoRelisten(GameObject target, MouseEventType type){

			if (type == MouseEventType.MOUSE_CLICKED && canClick) {
			
				if(!sManager.IsPlaying(soundClips[currentSelectedEggType]))
					sManager.Play(soundClips[currentSelectedEggType]);				
				
				Debug.Log("Asking for: " + eggPrefab.children[currentSelectedEggType].name);

			}

		}

		//Hide opened eggs and reset level when FSCreen is fully visible
		void FSCreen_FadeEvent (FadeScreen target, FadeState state)
		{
			if (state == FadeState.INVISIBLE) {

				canClick = true;
								
			} else if (state == FadeState.FULLY_VISIBLE) {

				foreach (ObjectSequence egg in spawnedOpenEggs) {

					Destroy (egg.gameObject);
					
				}

				//Reset level
				ShowLevel();

			}
		}

		//Show level
		void ShowLevel(){

			spawnedEggs = new List<ObjectSequence> ();
			spawnedOpenEggs = new List<ObjectSequence> ();

			//Get a random egg type to ask
			currentSelectedEggType = eggTypeRandom.getRandom (false); 

			//Get a random number to see how many eggs to spawn
			spawnedGoodEggs = Random.Range (goodEggsMin, goodEggsMax + 1);

			//Create a bad score randomizer

			Randomizer badScoreRandomizer = new Randomizer(eggPrefab.children, false);

			badScoreRandomizer.randomRule.addBlock(currentSelectedEggType);//Avoid to get the good score

			Randomizer[] colourChildRandomizers = new Randomizer[3];

			for(int i = 0; i < 3; i++){
				
				colourChildRandomizers[i] = new Randomizer(eggPrefab.GetSavedComponentAt<ObjectSequence>(i).children, true);
				
			}
			
			ArrayUtils.randomize (ref eggsOPositions);

			for (int i = 0; i < eggsOPositions.Length; i++) {

				DinoEgg egg = Instantiate(eggPrefab, eggsOPositions[i].position, Quaternion.identity);

				if(i < spawnedGoodEggs){ //Good score
					
					egg.isGoodEgg = true; //Mark the score as good

					egg.setCurrentChildIndex(currentSelectedEggType); //Set the correct score to the definition

				}else{ //Bad score

					if(!badScoreRandomizer.randomRule.hasNumbersLeft()){ //Check if the randomizer has other numbers left
						badScoreRandomizer.randomRule.Reset(); //Reset rule
						//There were all the numbers so we need to avoid to get the correct score
						badScoreRandomizer.randomRule.addBlock(currentSelectedEggType); 
					}

					egg.setCurrentChildIndex(badScoreRandomizer.getRandom(false)); //Randomize	
				}

				egg.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnEggClick; //Add mouse event

				egg.GetCurrentSavedComponent<ObjectSequence>().setCurrentChildIndex(colourChildRandomizers[egg.CurrentChildIndex].getRandom(false));

				spawnedEggs.Add(egg);

			}

			soundClips[currentSelectedEggType].Play();

			Debug.Log("Asking for: " + eggPrefab.children[currentSelectedEggType].name);

		}

		//Event when an egg is clicked
		void OnEggClick(ObjectSequence target, MouseEventType type){

			if (type == MouseEventType.MOUSE_CLICKED && canClick) {
			
				DinoEgg egg = target.GetComponent<DinoEgg>();
			
				if(egg.selected){
				
					egg.HideBorder();
				
				}else{
				
					egg.ShowBorder();
			
				}

			}

		}


		IEnumerator HideAllEggs(){

			yield return new WaitForSeconds(1f); //Wait for eggs to open

			float delay = 0.1f;

			foreach (ObjectSequence egg in spawnedEggs) {

				if(egg){//If egg != null

					Instantiate(poofFX, egg.transform.position, transform.rotation);

					Destroy (egg.gameObject);

				}

				yield return new WaitForSeconds(delay); //Wait for next egg to go off


			}

			yield return new WaitForEndOfFrame();
	
			currentRound ++;
	
			if(currentRound >= rounds){
				
				Debug.Log ("END GAME!");

				die(1);
			
			}else{
	
				FSCreen.FadeInOut(0.7f, 0.5f);
			
			}

		}


	}
}
