/*
 * Deals letters to the crates for one round and relays round events. One random crate gets letter
 * index 4, and a different crate gets the spawned element's letter unless that letter is already
 * index 4. Every other crate gets a letter drawn with both of those indices excluded. Crate clicks
 * are then routed here, and opening one crate closes all the others.
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using UnityEngine;
using UnityEngine.Events;

public class S_CrateController : MonoBehaviour
{
	[Space(20)]
	public S_Crate[] _crates;
    
	readonly int _requiredLetterIndex = 4;
	
	public S_Crate[] Crates { get { return this._crates; } }
	#region Events

	public event UnityAction OnElementSpawn;
	public event UnityAction OnCrateClickEvent;
	public event UnityAction<bool> OnTargetPathComplete;
	public event UnityAction OnGameDone;

	#endregion Events

	#region methods
	
	/// <summary>
	/// Needs an S_ElementSpawner in the scene whose element has already been spawned.
	/// </summary>
	public void SetCratesLetters ()
	{
		S_Element mainElement = FindObjectOfType<S_ElementSpawner> ().SpawnedElement;

		Randomizer requiredCrateRandom = new Randomizer(Crates);
		
		_crates[requiredCrateRandom.getRandom ()].AssignLetter (this._requiredLetterIndex);
		
		Randomizer elementCrateRandom = new Randomizer(Crates);
		// Blocks the crate just chosen, so the element's letter lands on a different crate.
		elementCrateRandom.randomRule.addBlock(requiredCrateRandom.randomRule.getLastBlock());

		if (mainElement.CurrentChildIndex != this._requiredLetterIndex)
		{
			_crates[elementCrateRandom.getRandom ()].AssignLetter((int)mainElement.CurrentChildIndex);
		}
		
		Randomizer letterRadom = new Randomizer(Crates[0].CrateLettersArray);
		// Excludes the two letters already placed from the filler letters. For example, with
		// required index 4 and element letter 1, filler crates draw from 0, 2 and 3.
		letterRadom.randomRule.addBlock(this._requiredLetterIndex);
		letterRadom.randomRule.addBlock((int)mainElement.CurrentChildIndex);
		
		for (int index = 0; index < Crates.Length; index++)
		{
			S_Crate crate = Crates[index];
			crate.Interactable = true;
			crate.CrateIndex = index;
			// Every call adds this handler again, and RemoveEvents removes one subscription per
			// crate.
			crate.OnCrateClickAction += OnCrateClick;
			crate.Interactable = true;
			crate.CloseAtachedDoor ();
			// Skips the crates already assigned so their letters are not overwritten. Their doors
			// are still closed and their indices still set above.
			if (index == requiredCrateRandom.randomRule.getLastBlock () ||
			    index == elementCrateRandom.randomRule.getLastBlock ())
			{
				continue;
			}

			crate.AssignLetter(letterRadom.getRandom ());
		}

		OnElementSpawn?.Invoke();
	}

	public void RemoveEvents()
	{
		foreach (var crate in Crates)
		{
			crate.OnCrateClickAction -= OnCrateClick;
		}
	}
	
	#endregion methods
	
	#region callbacks

	private void OnCrateClick (S_Crate clickedCrate, int state)
	{
		OnCrateClickEvent?.Invoke();
		// Leaves the clicked crate's door in the state its own click just set.
		foreach (var crate in Crates)
		{
			if (crate != clickedCrate)
			{
				crate.CloseAtachedDoor ();
			}
		}
	}

	public void OnComplete (bool done)
	{
		OnTargetPathComplete?.Invoke(done);
	}

	public void OnGameEnd ()
	{
		OnGameDone?.Invoke();
	}
	#endregion callbacks
}
