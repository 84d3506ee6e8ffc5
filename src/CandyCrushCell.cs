/*
 * Holds at most one candy per grid slot and tracks the slot's grid coordinate. Adding a candy
 * reparents it under the cell, then either snaps it to the cell's origin or tweens it there. When
 * the tween ends, the cell raises AnimationDone, which the game uses to rerun its board update.
 */
using SelbeRio.GameUtil;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

[ExecuteInEditMode]
public class CandyCrushCell : MonoBehaviour
{
	public event UnityAction<CandyCrushCell> AnimationDone;
	public GridPoint position;
	public bool ReCalcPosition;
	public CandyCrushElement currentCandy;

	public bool HasCandy
	{
		get
		{
			return currentCandy != null;
		}
	}

	/// <summary>
	/// A cell counts as ready when it is empty, or when its candy is not exploding and sits exactly
	/// at local origin. A candy still in mid-tween makes this false.
	/// </summary>
	public bool isReady
	{
		get
		{
			if (!HasCandy)
			{
				return true;
			}
			if (currentCandy.isExploding)
			{
				return false;
			}
			return currentCandy.transform.localPosition == Vector3.zero;
		}
	}

	// Use this for initialization
	void Start()
	{
		// Runs only in the editor and only when no coordinate is serialized yet; the coordinate is
		// then looked up from the parent grid.
		if (Application.isEditor && position == null)
		{
			calculatePosition();
		}
	}

	private void calculatePosition()
	{
		position = gameObject.GetComponentInParent<CandyCrushGrid>().getPositionOfDirectChild(this);
	}

	public void AddCandy(CandyCrushElement candy, bool animated=true)
	{
		currentCandy = candy;
		currentCandy.transform.parent = transform;
		if (animated)
		{
			currentCandy.transform.DOLocalMove(Vector3.zero, CandyCrushConfig.getInstance().candyFallSpeed)
			.SetEase(Ease.Linear)
			.OnComplete(() =>
			{
				if(AnimationDone!=null)
				{
					AnimationDone(this);
				}
			});
		} else
		{
			currentCandy.transform.localPosition = Vector3.zero;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Inspector toggle: setting it true recomputes the position once on the next frame and
		// resets itself.
		if (ReCalcPosition)
		{
			ReCalcPosition = false;
			calculatePosition();
		}
	}

	public override string ToString()
	{
		if (HasCandy)
		{
			return gameObject.name + " Candy:" + currentCandy.ToString();
		}
		else
		{
			return gameObject.name + " Candy: null";
		}
	}

	/// <summary>
	/// UnSelect runs before the reference is cleared, so the candy's scale pulse stops. The candy
	/// object itself stays alive and parented here until another cell adds it.
	/// </summary>
	public void RemoveCandy()
	{
		currentCandy.UnSelect();
		currentCandy = null;
	}
}
