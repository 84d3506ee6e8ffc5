/*
 * Manages one row of sortable candies. Start numbers them by position, links them to this row and
 * subscribes to their clicks and switch completions. A mouse-down toggles the clicked candy's
 * selection and raises OnCandySelect, unless gameIsDead is set or any candy in the row is still
 * switching.
 */
using SelbeRio.Events;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class CandySequenceRow : MonoBehaviour
{
	public event UnityAction<CandySequence> OnCandySelect;
	public event UnityAction OnElementsSwitchDone;
	public Transform[] midPoints;
	public CandySequenceRowArray candyRowArray;
	public int rowIndex = -1;
	public bool isMidRow;
	public bool gameIsDead;

	public void Start()
	{
		int currentCandyIndex = 0;
		foreach (CandySequence candy in candyRowArray)
		{
			candy.gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnCandyClick;
			candy.candyPosition = currentCandyIndex;
			candy.atachedRow = this;
			candy.OnSwitchDone += Candy_OnSwitchDone;
			currentCandyIndex++;
		}
	}

	private void Candy_OnSwitchDone()
	{
		// Rebuilds the element list from the current children, so the list follows the order after
		// a switch; the candyPosition values set in Start are not renumbered.
		candyRowArray.elements = GetComponentsInChildren<CandySequence>();
		if (OnElementsSwitchDone != null)
		{
			OnElementsSwitchDone.Invoke();
		}
	}

	private void OnCandyClick(GameObject target, MouseEventType type)
	{
		if (type == MouseEventType.MOUSE_DOWN)
		{
			if (gameIsDead)
			{
				return;
			}
			if (!canSwitch())
			{
				return;
			}
			CandySequence candy = target.GetComponent<CandySequence>();
			if (candy.selected)
			{
				candy.Deselect();
			}
			else
			{
				candy.Select();
			}

			if (OnCandySelect != null)
				OnCandySelect(candy);
		}
	}

	private bool canSwitch()
	{
		foreach (CandySequence candy in candyRowArray)
		{
			if(candy.isSwitching)
			{
				return false;
			}
		}
		return true;
	}
}
