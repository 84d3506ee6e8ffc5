/*
 * Sets up the sorting game on Awake. It finds every CandySequence, hooks row completion to die(1)
 * and deals out candy looks.
 */
using SelbeRio.Common;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using SelbeRio.Interface;
using System.Collections.Generic;
using UnityEngine;

public class CandySort : MainGameScript
{
	public CandyRowController rowsController;
	public CandySequence[] candies;
	private Randomizer candyRandomnes;
	[ReadOnly]
	public List<int> candiesIndexes;
	private const int candyCount = 3;
	public float minDistance;

	public void Awake()
	{
		candies = FindObjectsOfType<CandySequence>();
		if (candies.Length == 0)
		{
			Debug.LogError("Objects of type " + typeof(CandySequence) + " not found!");
			return;
		}
		rowsController.OnGameDone += RowsController_OnGameDone;
		SortCandies();
	}

	private void RowsController_OnGameDone()
	{
		die(1);
	}

	/// <summary>
	/// Needs at least two candies; minDistance is the distance between the first two found. Three
	/// child indices are drawn from the first candy's children, and each is added three times,
	/// giving nine entries. These are shuffled and applied in order, so drawing 4, 1, 7 gives three
	/// candies of each. The list must hold at least as many entries as there are candies.
	/// </summary>
	private void SortCandies()
	{
		minDistance = Vector3.Distance(candies[0].transform.position, candies[1].transform.position);
		candyRandomnes = new Randomizer(candies[0].children, false);
		for (int i = 0; i < candyCount; i++)
		{
			int index = candyRandomnes.getRandom(false);
			for (int j = 0; j < candyCount; j++)
			{
				candiesIndexes.Add(index);
			}
		}
		ArrayUtils.randomizeList(ref candiesIndexes);
		for (int i = 0; i < candies.Length; i++)
		{
			candies[i].setCurrentChildIndex(candiesIndexes[i]);
		}
	}
}
