/*
 * A sequence object that is sent along a path by S_PathController and watches for crate walls.
 * When it touches a "wall" whose parent crate is open and carries its letter, it locks that crate
 * and runs the final action. The good action glides onto the crate and then raises targetReached.
 * The other branch plays a disintegration effect on each child that has one and raises
 * targetReached when each effect finishes.
 */
using System;
using System.Collections;
using DG.Tweening;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.Serialization;

public class S_Element : ObjectSequence
{
	public event Action<S_Crate, bool> targetReached;
	[SerializeField] private float _speed;
	[SerializeField] private Ease moveType;

	public string AtachedLetter
	{
		get{
			// The letter comes from two nested sequence levels: the S_Letter on the current child
			// of the current child.
			return this.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<S_Letter>().AtachedLetter;
		}
	}
	S_Crate crate;

	public int State { get; set; }

	public void DoPath ()
	{
		this.State = 0;
		S_PathController _pathController = FindObjectOfType<S_PathController> ();
		_pathController.DoElementPath (this, this._speed, moveType);
	}

	public void DoLastAction (S_Crate crate, bool goodAction)
	{
		StartCoroutine (moveRoutine (crate, goodAction));
	}

	IEnumerator moveRoutine (S_Crate crate, bool goodAction)
	{
		this.crate = crate;

		if (this.transform)
		{
			// Stops the path tween so it does not fight the new move.
			this.transform.DOKill ();
		}

		if (goodAction)
		{
			Vector3 positionToGo = crate.transform.position;
			
			Tween moveTween = this.transform.DOMove (positionToGo, 1).SetEase(Ease.Linear);
			yield return moveTween.WaitForCompletion();
			
			targetReached?.Invoke(this.crate, goodAction);
		}
		else
		{
			_2dxFX_DesintegrationFX[] fxes = this.GetComponentsInChildren<_2dxFX_DesintegrationFX>();

			// With side 1 the target is 1 and the value rises.
			int side = 1;
			foreach (var fx in fxes)
			{
				StartCoroutine (DoFXIntegration (side, fx, goodAction));
			}
		}
	}

	IEnumerator DoFXIntegration (int side, _2dxFX_DesintegrationFX desintegrationFx, bool good)
	{
		// Desintegration grows by 0.01 * deltaTime * 100, which is 1 per second. The loop stops
		// once the value passes target - 0.025, so going from 0 to 0.975 takes about 0.975 s.
		float maxNumber = (side == 1) ? 1 : 0;

		while (true)
		{
			desintegrationFx.Desintegration = desintegrationFx.Desintegration + (0.01f * Time.deltaTime) * side * 100;
			if ((desintegrationFx.Desintegration - maxNumber) * side > -0.025f)
			{
				Debug.LogFormat("Transition end!");
				break;
			}
			yield return null;
		}
		this.transform.DOKill ();
		// This runs once per effect, so a parent with several effects raises targetReached several
		// times.
		targetReached?.Invoke(this.crate, good);
	}
	
	private void OnTriggerEnter2D (Collider2D targetCollider)
	{
		if (targetCollider.tag == "wall")
		{
			// Assumes every "wall" collider's parent holds an S_Crate.
			S_Crate crate = targetCollider.transform.parent.GetComponent<S_Crate> ();
			if (crate.isOpen && crate.CrateLetter == this.AtachedLetter)
			{
				// Locking the crate stops clicks from closing it during the final move.
				crate.Interactable = false;
				DoLastAction (crate, true);
			}
		}
	}
}
