/*
 * Runs a shape-pair memory game. ShowLevel shuffles the shapes, gives the first three a random
 * shape type with variant 0, and gives each remaining shape the type of one of those three with
 * variant 1. A click fades a shape's cover away and plays the word sound named after its variant.
 * Once two different shapes are open, ShowSelected compares their types, freezing a match or
 * covering a miss. Three matches end a round; the fade screen then resets every shape and rebuilds
 * the level while fully visible, and clicks resume when it turns invisible.
 */
using UnityEngine;
using System.Collections;
using SelbeRio.Events;
using System.Collections.Generic;
using SelbeRio.Visual.FadeScreen;
using SelbeRio.Visual;
using SelbeRio.GameUtil;
using Scripts.InterfaceCaiet4;
using SelbeRio.Sound;
using SelbeRio.Common;
using DG.Tweening;

namespace Games.Game3{

	public class ClickableShape : MonoBehaviour{


		public ObjectSequence shapeSet;

		public SpriteRenderer shapeFront;

		public bool isLocked;

		//Show shape
		public void Show(){

			// Fading the front renderer to transparent reveals the shape under it; Hide fades it
			// back to opaque over the same quarter second.
			shapeFront.DOFade (0f, .25f);

		}

		//Hide shape
		public void Hide(){

			shapeFront.DOFade (1f, .25f);

		}

		public void Freeze(){
			
			// Locked shapes are ignored by OnShapeClick, which keeps matched pairs open until
			// ResetShape.
			isLocked = true;

		}

		public void ResetShape(){

			isLocked = false;

			Hide ();

		}

	}

	[System.Serializable]
	public class MemoryClickableShapeMouseEvent : GenericMouseEvent<ClickableShape>{

	}


	public class MemoryShapeGame : MainGameScript<int> {

		public ParticleSystemCleaner starsFX;

		public ClickableShape[] shapes;

		public AudioClip turnClip;
		public AudioClip matchClip;

		public AudioClip[] allWords;
		public List<SoundClip> allWordSounds;

		[Range(1, 4)]
		public int rounds;
		[ReadOnly]
		public int currentRound;

		public float showDuration = 0.25f;

		Randomizer shapeChildRandom;

		bool canClick = true;

		ClickableShape firstSelected, secondSelected;

		FadeScreen FSCreen;

		int found;

		SoundClip matchSound;

		const int TO_FOUND = 3;

		// Use this for initialization
		public void Start () {
			
			matchSound = SoundManager.getInstance ().addSound (matchClip, "SFX");
			
			allWordSounds = SoundManager.getInstance ().addSounds (allWords, "VOICE");
	
			// Only shapes[0]'s children are drawn from, so ShowLevel relies on every shape's
			// shapeSet having the same child layout.
			shapeChildRandom = new Randomizer (shapes[0].shapeSet.children, false);

			FSCreen = FadeScreen.CreateFadeScreen (FadeState.INVISIBLE, "foreground9");
			FSCreen.FadeEvent += FSCreen_FadeEvent;
			
			foreach(ClickableShape shape in shapes){
				
				shape.gameObject.AddComponent <MemoryClickableShapeMouseEvent>().MouseEvent += OnShapeClick;
				
			}
			
			ShowLevel ();

		}

		void FSCreen_FadeEvent (FadeScreen target, FadeState state)
		{
			
			if (state == FadeState.INVISIBLE) {

				canClick = true;

			} else if (state == FadeState.FULLY_VISIBLE) {

				foreach(ClickableShape shape in shapes){

					shape.ResetShape();

				}
				
				ShowLevel ();

			}
		}

		void OnShapeClick(ClickableShape target, MouseEventType type){


			if (type == MouseEventType.MOUSE_CLICKED && canClick) {

				if(target.isLocked)
					return;

				target.Show();

				ObjectSequence target_word = target.shapeSet.GetCurrentSavedComponent<ObjectSequence>();

				// Takes the text after the first underscore, up to the next one, and drops its
				// first character; for a child named "a_xcat" the lookup name is "cat".
				string target_word_name = target_word.CurrentChild.name.Split('_')[1].Substring(1);

				if (firstSelected == null){
					firstSelected = target;

					StopAllWords();

					SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(target_word_name).Play();

				}else if (target != firstSelected){

					StopAllWords();

					SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(target_word_name).Play();

					// Clicking the first shape again plays nothing and sets no second shape, so a
					// pair always needs two different shapes.
					secondSelected = target;

				}

				if(firstSelected != null && secondSelected != null){

					canClick = false;

					// Compares shape types, not variants, so a variant-0 shape and its variant-1
					// partner count as a match.
					StartCoroutine( ShowSelected((int)firstSelected.shapeSet.CurrentChildIndex, (int)secondSelected.shapeSet.CurrentChildIndex) );

				}

			}

		}

		void StopAllWords(){

			List<AudibleSound> playingWords = SoundManager.getInstance().getAudibleSoundsByLayer("VOICE");

			foreach (AudibleSound word in playingWords) {

				word.Stop();

			}

		}

		IEnumerator ShowSelected(int left, int right){

			// Both shapes stay uncovered for showDuration before the result is applied.
			yield return new WaitForSeconds(showDuration);

			if (left == right) {

				found ++;

				Debug.Log ("GOOD!");
				
				firstSelected.Freeze ();

				secondSelected.Freeze ();
				
				Instantiate (starsFX, firstSelected.transform.position, transform.rotation);
				
				Instantiate (starsFX, secondSelected.transform.position, transform.rotation);

				matchSound.Play ();

				firstSelected = null;
				
				secondSelected = null;

				if(found >= TO_FOUND){

					Debug.Log("Match Done!");

					found = 0;

					yield return new WaitForSeconds(showDuration);

					currentRound ++;
					
					if(currentRound >= rounds){
						
						//Level win
						die(1);
						// Leaving here skips re-enabling clicks once the game is won.
						yield break;
						
					}else{

						FSCreen.FadeInOut(0.7f, 0.5f);

					}

				}
	
			} else {

				Debug.Log ("BAD!");

				firstSelected.Hide ();

				secondSelected.Hide ();

				firstSelected = null;
				
				secondSelected = null;

			}

			canClick = true;


		}

		void ShowLevel(){
	
			ArrayUtils.randomize (ref shapes);
			
			int showFirst = TO_FOUND; //Number of shapes to show

			ClickableShape[] showFirstShapes = new ClickableShape[showFirst];
			
			for (int s = 0; s < showFirst; s ++) {

				shapes[s].shapeSet.setCurrentChildIndex(shapeChildRandom.getRandom(false));

				ObjectSequence s_sequence = shapes[s].shapeSet.CurrentChild.GetComponent<ObjectSequence>();

				s_sequence.setCurrentChildIndex(0);

				showFirstShapes[s] = shapes[s];

			}

			// pairIndex steps through showFirstShapes as each remaining shape is met; with six
			// shapes, the three not in showFirstShapes copy the types of the first three in order.
			int pairIndex = 0;

			for (int s = 0; s < shapes.Length; s ++) {

				if (System.Array.IndexOf (showFirstShapes, shapes [s]) == -1) {

					shapes[s].shapeSet.setCurrentChildIndex(showFirstShapes[pairIndex].shapeSet.CurrentChildIndex);
					
					ObjectSequence s_sequence = shapes[s].shapeSet.CurrentChild.GetComponent<ObjectSequence>();
	
					s_sequence.setCurrentChildIndex(1);
				
					pairIndex++;
	
					}

			}

		}
	}

}
