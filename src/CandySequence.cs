/*
 * A sortable candy in a row that can be highlighted and moved to another slot. Select turns on the
 * reflect component of its current child and plays the object's DOTweenAnimation; Deselect
 * reverses both and resets the scale to one. SwitchPosition tweens the candy to a target and, when
 * done, raises OnSwitchDone and clears isSwitching.
 */
using UnityEngine;
using SelbeRio.Visual;
using SelbeRio.GameUtil;
using SelbeRio.Events;
using DG.Tweening;
using UnityEngine.Events;

public class CandySequence : ObjectSequence
{
	public event UnityAction OnSwitchDone;
	private _2dxFX_Shiny_Reflect shinyReflect;
	public CandySequenceRow atachedRow;
	public int candyPosition = -1;
	public bool selected;
	public bool isSwitching;

	public void Start()
	{
		if (Application.isPlaying)
		{
			if (!GetComponent<_2dxFX_Shiny_Reflect>())
			{
				CurrentChild.AddComponent<_2dxFX_Shiny_Reflect>();
			}
			if (!GetComponent<DOTweenAnimation>())
			{
				Debug.LogError(typeof(DOTweenAnimation)+" not found on this gameObject!");
				return;
			}
			shinyReflect = CurrentChild.GetComponent<_2dxFX_Shiny_Reflect>();
			shinyReflect.enabled = false;
		}
	}

	public void Select()
	{
		selected = true;
		shinyReflect.enabled = true;
		GetComponent<DOTweenAnimation>().DOPlay();
	}

	public void Deselect()
	{
		selected = false;
		shinyReflect.enabled = false;
		GetComponent<DOTweenAnimation>().DOPause();
		transform.localScale = Vector3.one;
	}

	public void SwitchPosition(Transform target, Vector3 middlePoint)
	{
		isSwitching = true;
		// A zero middle point means a straight half-second move; any other value gives a
		// one-second curved path through that point.
		if (middlePoint != Vector3.zero)
		{
			Vector3[] path = new Vector3[3] { transform.position, middlePoint, target.position };
			transform.DOPath(path, 1f, PathType.CatmullRom, PathMode.TopDown2D)
			.OnComplete(() =>
			{
				if (OnSwitchDone != null)
				{
					OnSwitchDone.Invoke();
				}
				isSwitching = false;
			});
		}
		else
		{
			transform.DOMove(target.position, 0.5f).
				OnComplete(() =>
				{
					if (OnSwitchDone != null)
					{
						OnSwitchDone.Invoke();
					}
					isSwitching = false;
				});
		}
		// Read from the current parent when the move starts, not when the tween ends; the candy is
		// also deselected right away.
		atachedRow = transform.parent.GetComponent<CandySequenceRow>();
		Deselect();
	}
}
