/*
 * A clickable crate whose door swings open or shut with a DOTween rotation around z. Each accepted
 * click toggles the door and reports the new state. The crate carries one letter from a fixed
 * five-entry table and shows the matching child of its attached sequence.
 */
using System;
using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.Visual;
using UnityEngine;

public class S_Crate : MonoBehaviour
{

	#region External Events

	/// <summary>
	/// The int is 1 when the click left the door open and 0 when it left it closed.
	/// </summary>
	public event Action<S_Crate, int> OnCrateClickAction;

	#endregion External Events

	#region Inspector properties
	[Header("References")]
	public Transform _atachedDoor;
	public ObjectSequence atachedSequence;

	[Header("Settings")]
	public bool isOpen = false;
	public float _rotation, _duration;
	public Ease openType = Ease.Linear;
	#endregion Inspector properties

	public string CrateLetter { get; private set; }
	
	public GameObject[] AtachedSequenceArray { get { return this.atachedSequence.children; } }
	
	/// <summary>
	/// A new array is returned on every read, and valid indices are 0 to 4.
	/// </summary>
	public string[] CrateLettersArray
	{
		get
		{
			return new string[5] {
				"m", "l", "t", "a", "s"
			};
		}
	}

	public int CrateIndex { get; set; }
	public bool Interactable { get; set; }

	#region callbacks

	private void Start ()
	{
		// Clicks are handled only while Interactable is true, and the controller sets it.
		gameObject.AddComponent<MouseEventSystem> ().MouseEvent += OnCrateClick;	
	}

	private void OnCrateClick (GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.DOWN && this.Interactable)
		{
			if (isOpen)
			{
				CloseAtachedDoor ();
			}else{
				OpenAtachedDoor();
			}
			// Sent after the toggle, so the state describes the door as it is now.
			OnCrateClickAction?.Invoke (this, (this.isOpen) ? 1 : 0);
		}
	}
	#endregion callbacks

	#region methods

	public void OpenAtachedDoor ()
	{
		this._atachedDoor.DORotate (new Vector3 (0, 0, _rotation), _duration, RotateMode.Fast).SetEase (openType);
		// The flag changes at once, while the rotation is still playing.
		isOpen = true;
	}

	public void CloseAtachedDoor ()
	{
		this._atachedDoor.DORotate (new Vector3 (0, 0, 0), _duration, RotateMode.Fast).SetEase (openType);
		isOpen = false;
	}

	#endregion methods

	/// <summary>
	/// The index selects both the visible child and the letter, so the sequence's children must
	/// follow the table's order.
	/// </summary>
	public void AssignLetter (int letterIndex)
	{
		this.atachedSequence.setCurrentChildIndex (letterIndex);
		CrateLetter = CrateLettersArray[letterIndex];
	}
}
