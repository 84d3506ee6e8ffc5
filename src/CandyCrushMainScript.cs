/*
 * Ends the game from three cases. A failed plantMain match event or a flowerAnimManager bad event
 * ends it with 0. Each successful match raises matchCount, and reaching matches ends it with 1, so
 * a matches of 0 ends on the first success. EndGame acts only while gameIsDead is false.
 */
using SelbeRio.Interface;
using UnityEngine;

public class CandyCrushMainScript : MainGameScript
{
	public CandyCrushPlantSanity plantMain;
	public FlowerAnimationManager flowerAnimManager;
	public int matches = 0;
	[ReadOnly]
	public int matchCount;
	
	void Start()
	{
		plantMain.DispatchGameMatchEvent += PlantMain_GameDelegate;
		flowerAnimManager.OnBadGameEvent += FlowerAnimManager_OnBadGameEvent;
	}

	private void FlowerAnimManager_OnBadGameEvent()
	{
		EndGame(0);
	}

	private void PlantMain_GameDelegate(bool done)
	{
		if(!done)
		{
			EndGame(0);
			return;
		}
		matchCount++;
		if (matchCount >= matches)
		{
			EndGame(1);
		}
	}

	private void EndGame(int index)
	{
		if (!gameIsDead)
		{
			die(index);
		}
	}
}
