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
	
	public void SetCratesLetters ()
	{
		S_Element mainElement = FindObjectOfType<S_ElementSpawner> ().SpawnedElement;

		Randomizer rand0 = new Randomizer(Crates);
		
		_crates[rand0.getRandom ()].AssignLetter (this._requiredLetterIndex);
		
		Randomizer rand1 = new Randomizer(Crates);
		rand1.randomRule.addBlock(rand0.randomRule.getLastBlock());

		if (mainElement.CurrentChildIndex != this._requiredLetterIndex)
		{
			_crates[rand1.getRandom ()].AssignLetter((int)mainElement.CurrentChildIndex);
		}
		
		Randomizer letterRadom = new Randomizer(Crates[0].CrateLettersArray);
		letterRadom.randomRule.addBlock(this._requiredLetterIndex);
		letterRadom.randomRule.addBlock((int)mainElement.CurrentChildIndex);
		
		for (int index = 0; index < Crates.Length; index++)
		{
			S_Crate crate = Crates[index];
			crate.Interactable = true;
			crate.CrateIndex = index;
			crate.OnCrateClickAction += OnCrateClick;
			crate.Interactable = true;
			crate.CloseAtachedDoor ();
			if (index == rand0.randomRule.getLastBlock () ||
			    index == rand1.randomRule.getLastBlock ())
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

	private void OnCrateClick (S_Crate _crate, int state)
	{
		OnCrateClickEvent?.Invoke();
		foreach (var crate in Crates)
		{
			if (crate != _crate)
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
