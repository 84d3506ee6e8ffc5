/*
 * Moves a watering can to a flower, tilts it there, then flies it back and raises OnWetComplete.
 * Calling MoveToPosition with rewind false runs the outbound move, the tilt and the untilt. Its
 * last tween calls MoveToPosition again with rewind true, aimed at initialPosition, which only
 * OnTweenComplete records.
 */
using UnityEngine;
using SelbeRio.Visual;
using DG.Tweening;
using UnityEngine.Events;

public class CanHolder : MonoBehaviour {

	[ReadOnly]
	public float moveDuration;
	public float rotation;
	public float offset_X;
	public float offset_Y;
	public float time;
	public float distance;
	public float scaleTo = 0.5f;
	public string charName;
	TimeCalculator timeCalculator;
	Vector3 initialPosition;
	public event UnityAction<CanHolder> OnWetComplete;

	public void Start()
	{
		timeCalculator = new TimeCalculator (distance, time);
	}

	public void IncreaseLayer()
	{
		SpriteRenderer sR = GetComponent<SpriteRenderer> ();
		sR.sortingOrder++;
	}

	public void ResetLayer()
	{
		SpriteRenderer sR = GetComponent<SpriteRenderer> ();
		sR.sortingOrder--;
	}

	/// <summary>
	/// True only while the can sits exactly at initialPosition; until OnTweenComplete has run, that
	/// is Vector3.zero.
	/// </summary>
	public bool isReseted { get { return transform.localPosition == initialPosition;} }

	public void OnTweenComplete() {
		initialPosition = transform.localPosition;
	}

	public void MoveToPosition(Vector3 targetPosition, bool rewind = false, float gardenOffset = 0) {

		transform.GetChild (0).gameObject.SetActive (false);
		moveDuration = timeCalculator.calcTime (transform.localPosition, targetPosition);
		// Forward example: target (3,2), offset_X 1, gardenOffset 0.5 and offset_Y 0.4 give (1.5,
		// 2.4, 10). On rewind the target's x and y are used unchanged.
		Vector3 pos = new Vector3 (targetPosition.x - (rewind ? 0 : offset_X + gardenOffset), targetPosition.y + (rewind ? 0 : offset_Y), 10);
		transform.DOLocalMove (pos, moveDuration, false)
			.SetEase (Ease.Linear)
			.OnComplete (delegate() {
			if (rewind && OnWetComplete != null)
				OnWetComplete (this);
		});

		transform.DOScale (rewind ? 1 : scaleTo, moveDuration)
			.SetEase (Ease.Linear);

		if (!rewind) {
			transform.DOLocalRotate (new Vector3 (0, 0, rotation), 0.5f, RotateMode.Fast).SetDelay (moveDuration)
				.OnComplete (() => 
					transform.GetChild (0).gameObject.SetActive (true)
				);

			// The tilt runs from moveDuration to moveDuration+0.5. This untilt starts 1.5 s after
			// the move ends, and its completion starts the return trip.
			transform.DOLocalRotate (Vector3.zero, 0.5f, RotateMode.Fast).SetDelay (moveDuration + 1.5f)
				.OnComplete (() => 
					MoveToPosition (initialPosition, true)
				);
		}
	}
}
