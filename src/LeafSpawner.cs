/*
 * Drops leaves from random x positions at the top of the screen and judges clicks on them. Letter
 * index 0 is the target letter. Target clicks are counted and sent to the basket, and other
 * letters are removed. The spawn coroutine keeps no list of leaves. Each time it needs a count, it
 * scans the scene for Leaf objects to limit the total and to keep a minimum number of target
 * leaves in play. Reaching the collect goal raises OnGameDeadDelegate, and every click is reported
 * through OnElementClickEvent.
 */
using System;
using System.Collections;
using SelbeRio.Common;
using SelbeRio.GameUtil;
using SelbeRio.GameUtil.RandomizerRules;
using SelbeRio.Visual;
using UnityEngine;

public class LeafSpawner : MonoBehaviour 
{
	[Header("References")]
	[SerializeField] private Leaf leafPrefab				;
	[SerializeField] private Transform[] destinationTransforms;
	[SerializeField] private Transform leafBasket			;
	[SerializeField] private ParticleSystemCleaner leafeEffect;
	[SerializeField][ReadOnly] private int collectet_T_Letters;

	[Header("Settings")]
	[SerializeField] private int max_T_LettersToCollect = 10;
	[SerializeField] private float spawnDelay = 1f;
	[SerializeField] private int maxLeafsCount = 5;
	[SerializeField] private int max_T_LetterCount = 2;
	[SerializeField] private float RANDOM_X_LIMIT = 8.61f;
	[SerializeField] private float LEAF_SPAWN_Y = 8.61f;

	private Randomizer leafLetterRandom;

	private bool GameIsDead{get; set;}

	public Action OnGameDeadDelegate;
	public Action<bool> OnElementClickEvent;

	public void StartSpawn()
	{
		if(leafPrefab == null)
		{
			throw new Exception("Please assign " + typeof(Leaf) + " reference!");
		}

		// The letter randomizer is given addBlock(0) for letter index 0, and it is used only once
		// enough target leaves are already falling.
		leafLetterRandom = Randomizer.CreateRandomizer<SemiRandom>(leafPrefab.Children, false);
		leafLetterRandom.randomRule.addBlock(0);
		
		StartCoroutine(LeafSpawnCoroutine());
	}

	public void KillAll()
	{
		Leaf[] leafs = FindObjectsOfType<Leaf>();
		 if(leafs.Length > 0)
		{
			foreach(Leaf leaf in leafs)
			{
				leaf.KillMe();
			}
		}
	}

	IEnumerator LeafSpawnCoroutine()
	{	
		// GameIsDead is checked only between spawns, so the loop stops after the pending delay
		// once the goal is reached.
		while(!GameIsDead)
		{
			bool good = false;
			Vector3 rPosition = Vector3.zero;		
			
			while(!good)
			{
				good = true;
			
				// While the scene holds maxLeafsCount or more leaves, no leaf is spawned.
				if(GetLeafsCount() >= maxLeafsCount)
				{
					good = false;
				}
				
				if(!good)
				{
					// The count is read again here. If there is room by now the wait is 0.01 s,
					// otherwise the wait is spawnDelay before the next check.
					yield return new WaitForSeconds(GetLeafsCount() < maxLeafsCount ? 0.01f : spawnDelay);
					continue;
				}

				rPosition = new Vector3(UnityEngine.Random.Range(RANDOM_X_LIMIT*-1, RANDOM_X_LIMIT), LEAF_SPAWN_Y, 0);

				Leaf tempLeaf = Instantiate(leafPrefab, rPosition, Quaternion.identity);
				// Fewer than max_T_LetterCount target leaves on screen forces the target letter.
				// For example, with the limit at 2 and one target falling, the new leaf is a
				// target.
				tempLeaf.Initialize(Get_T_LettersCount() < max_T_LetterCount ? 0 : leafLetterRandom.getRandom(true));

				// Leaves spawned left of x = 0 head to the first destination and the rest to the
				// second, so destinationTransforms needs at least two entries.
				int destination_index = tempLeaf.transform.position.x < 0 ? 0 : 1;
				tempLeaf.Move(destinationTransforms[destination_index]);
				tempLeaf.OnLeafClickEvent += OnLeafClick;
				tempLeaf.OnLeafStateChanged += OnLeafStateChanged;
				tempLeaf.OnLeafJumpDone += LeafJumpDone;

				yield return new WaitForSeconds(spawnDelay);
			}
		}
	}

	private void LeafJumpDone()
	{
		Instantiate(leafeEffect, leafBasket.position, Quaternion.identity);
	}

	private void OnLeafClick(Leaf leaf)
	{
		if(GameIsDead) return;
		if(leaf.LetterIndex == 0)
		{
			Debug.Log("Good!");
			collectet_T_Letters++;
			// The game ends on the click that makes the collected count reach
			// max_T_LettersToCollect. With the default of 10, that is the tenth target.
			GameIsDead = collectet_T_Letters >= max_T_LettersToCollect;

			leaf.Jump(leafBasket);

			if(GameIsDead)
			{
				Debug.Log("GAME DONE!");
				if(OnGameDeadDelegate != null) OnGameDeadDelegate();
			}
		}
		else
		{
			Debug.Log("Bad!");
			leaf.KillMe();
		}

		if(OnElementClickEvent == null) return;
		// Both good and bad clicks are reported, and the listener decides how to handle lives.
		OnElementClickEvent(leaf.LetterIndex == 0);
	}

	private void OnLeafStateChanged(bool goodLetter)
	{	
	}

	/// <summary>
	/// This counts target leaves with a full scene search on every call.
	/// </summary>
	private int Get_T_LettersCount()
	{
		Leaf[] leafs = FindObjectsOfType<Leaf>();
		int number = 0;
		 if(leafs.Length > 0)
		{
			foreach(Leaf leaf in leafs)
			{
				if(leaf.LetterIndex == 0)
				{
					number++;
				}
			}
		}
		return number;
	}

	private int GetLeafsCount()
	{
		return FindObjectsOfType<Leaf>().Length;
	}
}
