/*
 * Runs a click-to-match round driven by a shuffled list of 1s and 0s. Start builds the list, hooks
 * every clickable object and spawns the first element; Spawn shows the entry at stepIndex and then
 * advances it. A down-click is checked against the entry of the element already on screen
 * (stepIndex - 1). A correct click moves the element to the clicked object, waits until it is
 * destroyed, then spawns again or ends the round once the good randomizer has no numbers left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.UI;

public class L_LetterSequenceSpawner : MonoBehaviour
{
	#region Public Properties
	/// <summary>
	/// Receives the name of the child shown inside the spawned element's current sequence child.
	/// </summary>
	public Action<string> OnSpawn;
	/// <summary>
	/// Raised on every down-click with whether the clicked object was the right one.
	/// </summary>
	public Action<bool> OnTargetClick;
	public Action OnNoMoreElements;
	#endregion Public Properties
	
	#region Inspector Variables
	[SerializeField] private GameObject[] clickableElements;
	[SerializeField] private L_FruitElementSequence letterElementPrefab;
	[Header("REFERENCES")]
	public bool spawn = true;
	public List<int> SequenceOrderList = new List<int>();
	#endregion Inspector Variables

	#region Private Variables
	private Randomizer goodElementRandomizer;
	private Randomizer badElementRandomizer;
	/// <summary>
	/// Points one past the entry shown on screen, because Spawn increments it after reading.
	/// </summary>
	private int stepIndex = 0;
	private L_FruitElementSequence letterElement;
	private bool gameIsDead = false;
	#endregion Private Variables

	#region Unity Callbacks
	private void Start()
	{
		SequenceOrderList = LoadGoodSequence();
		
		foreach (var element in clickableElements)
		{
			element.GetOrAddComponent<MouseEventSystem> ().MouseEvent += OnClickableElementClick;
		}
		
		goodElementRandomizer = new Randomizer(letterElementPrefab.GoodElementSequence.children);
		badElementRandomizer = new Randomizer(letterElementPrefab.BadElementSequence.children);
		Spawn ();
	}

	private void OnClickableElementClick (GameObject target, MouseEventType type)
	{
		if(type == MouseEventType.DOWN && !gameIsDead){
			target.GetComponent<Collider2D> ().enabled = false;
			// Entries are only 0 or 1, so only clickableElements[0] or [1] can ever match. For
			// example, if the shown entry is 1, only clickableElements[1] is correct. The collider
			// is disabled first so each object can be tried once per spawn.
			OnTargetClick?.Invoke(Array.IndexOf(clickableElements, target) == SequenceOrderList[stepIndex - 1]);
			if (Array.IndexOf(clickableElements, target) == SequenceOrderList[stepIndex - 1])
			{
				// The flag is true when the entry is 1, which is the good element.
				StartCoroutine (ElementFoundCoroutine (target.transform, (SequenceOrderList[stepIndex - 1] == 1)));
			}
			else
			{
				Debug.Log("BAD!");
				BubuController.Instance.PlayAnimation("bubu10bad");
			}
		}

	}

	private IEnumerator ElementFoundCoroutine (Transform target, bool isBubu)
	{
		// Waits for the end of the frame before starting the move.
		yield return new WaitForEndOfFrame ();
		letterElement.MoveTo (target.transform, isBubu);

		// Unity reports a destroyed object as null, so this loop waits until the element has been
		// destroyed.
		while (letterElement != null)
		{
			yield return null;
		}

		// The round ends when good elements run out, not when SequenceOrderList is used up.
		if (!goodElementRandomizer.randomRule.hasNumbersLeft ()){
			Debug.Log ("No more elements! ");
			gameIsDead = true;
			OnNoMoreElements?.Invoke();
			yield break;
		}
		
		// Clearing spawn stops the chain here without raising OnNoMoreElements.
		if (spawn) {
			Spawn ();
		}
	}
	#endregion Unity Callbacks

	#region Private Methods
	private void Spawn ()
	{
		letterElement = Instantiate (letterElementPrefab);
		// The entry (0 or 1) doubles as the child index, and it also picks which randomizer
		// supplies the content.
		letterElement.setCurrentChildIndex (SequenceOrderList[stepIndex]);
		bool isGoodElement = SequenceOrderList[stepIndex] == 1;
		letterElement.InitElement ((isGoodElement) ? goodElementRandomizer.getRandom () : badElementRandomizer.getRandom ());
		stepIndex++;

		foreach (var element in clickableElements)
		{
			// Re-enables every collider that a previous click disabled.
			element.GetComponent<Collider2D>().enabled = true;
		}

		OnSpawn?.Invoke(letterElement.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.name);
	}

	/// <summary>
	/// Makes fourteen entries: indices 0 to 8 pass the test (index &lt;= 8) and give nine 1s, and
	/// indices 9 to 13 give five 0s. The list is then shuffled in place.
	/// </summary>
	private List<int> LoadGoodSequence ()
	{
		const int goodCount = 9;
		int totalCount = 14;
		List<int> list = new List<int> ();

		for (int index = 0; index < totalCount; index++)
		{
			list.Add (index <= (goodCount - 1) ? 1 : 0);
		}
		
		ArrayUtils.randomizeList (ref list);

		return list;
	}
	#endregion Private Methods
}
