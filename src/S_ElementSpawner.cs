/*
 * Spawns one letter element at a time to travel toward the crates, until elementsToAsk results
 * have been counted. Start builds a list of four shuffled copies of the first crate's letters and
 * starts the first spawn. Each spawn shows the letter at currentElementIndex and raises OnSpawn
 * with its child name. Either the element's targetReached or the path ending calls
 * OnTargetPathComplete. That method advances the index, then spawns again or ends the game; after
 * a good result it first waits for the star particles.
 */
using UnityEngine;
using System.Collections;
using SelbeRio.GameUtil;
using SelbeRio.Common;
using SelbeRio.Visual;
using SelbeRio.Events;
using DG.Tweening;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

public class S_ElementSpawner : MonoBehaviour {

	public S_Letter [] referenceElements;
	public S_Element SpawnedElement { get; private set; }

	public S_PathController pathController;
	public S_CrateController crateController;
	public ParticleSystemCleaner bigStarsFX;
	public S_Element elementPrefab;
	public Transform spawnPoint;
	public event UnityAction<string> OnSpawn;
	public List<string> elementsList = new List<string> ();
	public int elementsToAsk;
	int currentElementIndex;

	public List<int[]> sortedElementsArray = new List<int[]> (5);
	private Randomizer letterRandomizer;
	private Randomizer[] elementsRandomizer;

	public void Start () {
		elementsList = GetRandomElements ();
		elementsRandomizer = new Randomizer[sortedElementsArray.Count];
		// Each entry already in the list is replaced by the referenceElements indices whose letter
		// equals the crate letter at the same position.
		for (int i = 0; i < sortedElementsArray.Count; i++) {
			sortedElementsArray [i] = SetArrayElements (crateController.Crates [0].CrateLettersArray [i]);
			elementsRandomizer [i] = new Randomizer (sortedElementsArray [i]);
		}

		pathController.OnElementDestroy += ElementPathDone;
		StartCoroutine (DoElementSpawn ());
	}

	void ElementPathDone (bool isLastWaypoint)
	{
		if (isLastWaypoint)
			OnTargetPathComplete(null, false);
	}

	int[] SetArrayElements (string letter){
		List<int> indices = new List<int>();
		for (int i = 0; i < referenceElements.Length; i++) {
			if (referenceElements[i].AtachedLetter.Equals(letter))
				indices.Add(i);
		}

		return indices.ToArray();
	}

	private IEnumerator DoElementSpawn() {

		if (SpawnedElement != null)
			Destroy (SpawnedElement.gameObject);
		SpawnedElement = Instantiate (elementPrefab);
		if (letterRandomizer == null)
			letterRandomizer = new Randomizer (SpawnedElement.children);

		SpawnedElement.transform.position = spawnPoint.position;
		SpawnedElement.targetReached += OnTargetPathComplete;
		SpawnedElement.DoPath ();

		// The child index is the letter's position in the first crate's letter array;
		// Array.IndexOf returns -1 if the letter is absent.
		SpawnedElement.setCurrentChildIndex(Array.IndexOf (crateController.Crates [0].CrateLettersArray, elementsList [currentElementIndex]));

		crateController.SetCratesLetters ();

		yield return new WaitForEndOfFrame ();

		if (OnSpawn != null)
			OnSpawn (SpawnedElement.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.name);
	}

	void OnTargetPathComplete(S_Crate crate, bool good) {
		crateController.RemoveEvents ();

		currentElementIndex++;

		crateController.OnComplete (good);

		// crate is read only on the good branch; a path-end call passes null with good false.
		if (good) 
			Instantiate (bigStarsFX, crate.transform.position, Quaternion.identity).ParticleSystemDone += S_ElementSpawner_ParticleSystemDone;
		else 
			S_ElementSpawner_ParticleSystemDone (null);
	}

	void S_ElementSpawner_ParticleSystemDone (ParticleSystemEvent target)
	{
		// Example: with elementsToAsk 3 the game ends after the third result, because the index is
		// incremented before this check.
		if (currentElementIndex >= elementsToAsk) {
			crateController.OnGameEnd();
			Debug.Log ("GAME DONE");
			return;
		}
		StartCoroutine (DoElementSpawn ());
	}

	private List<string> GetRandomElements() {
		string[] letters = crateController.Crates [0].CrateLettersArray;
		List<string> elements = new List<string> ();
		for (int i = 0; i < 4; i++) {
			ArrayUtils.randomize (ref letters);
			elements.AddRange (letters);
		}
		return elements;
	}
}
