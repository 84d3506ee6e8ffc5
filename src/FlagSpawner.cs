/*
 * Keeps one Flag alive at a time, turns on a random word sequence on it with a random child inside
 * that sequence, and judges clicks against the chosen sequence index. Results go out through
 * handleFlagEvent. Reset hides the flag, and its OnFlagReady spawns the next one, so flags cycle
 * through Hide, SpawnFlag and Show. Initialize must run first because it builds the randomizers.
 */
using UnityEngine;
using UnityEngine.UI;
using SelbeRio.GameUtil;
using SelbeRio.Common;
using DG.Tweening;
using UnityEngine.Events;

public class FlagSpawner : MonoBehaviour {
	
	public event UnityAction<bool,int,GameObject> handleFlagEvent;

	public Flag flagPrefab;

	Flag spawnedFlag;

	private Randomizer sequenceRandomnes;
	private Randomizer[] wordRandomnes;



	public void Initialize(){

		sequenceRandomnes = new Randomizer (flagPrefab.wordsSequence);
		// SpawnFlag indexes this three-element array by the chosen sequence index.
		wordRandomnes = new Randomizer[3] { new Randomizer (flagPrefab.wordsSequence [0].children), new Randomizer (flagPrefab.wordsSequence [1].children), new Randomizer (flagPrefab.wordsSequence [2].children) };

		SpawnFlag ();

	}



	void SpawnFlag(){

		if (spawnedFlag != null) {
			Destroy (spawnedFlag.gameObject);
		}

		if(!sequenceRandomnes.randomRule.hasNumbersLeft())
			sequenceRandomnes.randomRule.Reset();

		foreach (Randomizer item in wordRandomnes) {
		
			if(!item.randomRule.hasNumbersLeft())
				item.randomRule.Reset();

		}



		spawnedFlag = Instantiate (flagPrefab);
		// This pick is not stored; it is read back through randomRule.getLastBlock on the next
		// line and in the click check.
		spawnedFlag.wordsSequence[sequenceRandomnes.getRandom()].gameObject.SetActive (true);
		spawnedFlag.wordsSequence[sequenceRandomnes.randomRule.getLastBlock()].setCurrentChildIndex (wordRandomnes [sequenceRandomnes.randomRule.getLastBlock()].getRandom());

		spawnedFlag.Show ();

		spawnedFlag.OnFlagClick += SpawnedFlag_OnFlagClick;
		spawnedFlag.OnFlagReady += SpawnedFlag_OnFlagReady;
	}

	public void Reset(){
		spawnedFlag.Hide ();
	}

	void SpawnedFlag_OnFlagReady ()
	{
		SpawnFlag();
	}

	void SpawnedFlag_OnFlagClick (int targetIndex, GameObject target)
	{
		// Example: if sequence 2 was turned on, only clickableObjects[2] counts as correct.
		bool isGood = targetIndex == sequenceRandomnes.randomRule.getLastBlock();

		if(handleFlagEvent!=null) {
			handleFlagEvent(isGood,targetIndex,target);
		}

		if (isGood) {

			spawnedFlag.canClick = false;

			spawnedFlag.EnableFullFlag();

		}else {
		
			target.AddComponent<_2dxFX_AL_GrayScale>();

		}
	}
}
