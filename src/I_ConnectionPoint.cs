/*
 * Drives one stop of a fairy path. Two arrows leave the point: one shows the required letter and
 * the other a random letter, and the player's click on them decides where the fairy flies. A
 * correct click sends the fairy through that arrow to the matching reference point. When the fairy
 * arrives, this point hands control to the next point by calling its ActivatePoint, or reports
 * completion if the next point is the last. Click results and arrivals are raised through
 * OnArrowClickEvent and OnFairyReachedEvent.
 */
using UnityEngine;
using SelbeRio.Visual;
using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using System.Linq;

public class I_ConnectionPoint : MonoBehaviour {

	//valor de índice da letra simbólica
	readonly int _requiredLetterIndex = 5;
	Randomizer arrowLetterRandomizer;
	public event System.Action<bool> OnArrowClickEvent;
	public event System.Action<bool> OnFairyReachedEvent;
	[Header ("References")]
	public I_ConnectionPoint[] _referencePoints;
	public Tween [] _tweenPaths;
	public Transform[] _referencePositions;
	public I_ArrowSequence[] _referenceArrows;
	[Header ("Settings")]
	public float _pathDuration;
	public float _fadeDuration;
	public float _moveDuration;
	public float _apearDelay;
	public bool isLastPoint;

	public Ease moveType = Ease.OutExpo;

	I_Fairy _fairy;
	I_ConnectionPoint _nextConnectionPoint;

	public void ActivatePoint() {
		Debug.Log ("Activate point");
		arrowLetterRandomizer = new Randomizer (_referenceArrows [0].children);
		arrowLetterRandomizer.randomRule.addBlock (_requiredLetterIndex);

		// A coin flip chooses which arrow carries the required letter. The code indexes at least
		// two arrows, and the first other arrow gets a letter drawn after _requiredLetterIndex was
		// passed to addBlock.
		I_ArrowSequence goodWayArrowSequence = Random.value >= 0.5f ? _referenceArrows[0] : _referenceArrows[1];
		goodWayArrowSequence._currentChildIndex = _requiredLetterIndex;
		_referenceArrows.Where (x => x != goodWayArrowSequence).FirstOrDefault()._currentChildIndex = arrowLetterRandomizer.getRandom();
		foreach (I_ArrowSequence arrow in _referenceArrows)
			arrow.gameObject.AddComponent<I_ArrowMouseEventSystem> ().MouseEvent += OnArrowClick;
		_fairy.OnFairyReachedPoint += FairyReachedCallback;

		DoArrowsApear();
	}

	void Awake() {
		_fairy = FindObjectOfType<I_Fairy> ();
	}

	void Start () {
	
	}

	void DoArrowsApear()
	{
		int i = 0;
		foreach (I_ArrowSequence arrow in _referenceArrows) {
			SpriteRenderer [] sprites = arrow.GetComponentsInChildren<SpriteRenderer> ();
			foreach (SpriteRenderer sprite in sprites)
				sprite.DOFade (1, _fadeDuration).SetDelay (_apearDelay);
			// Arrows, positions and points are parallel arrays: arrow i travels from this point to
			// _referencePositions[i].
			Vector3 [] wayPoints = new Vector3[] {transform.position, _referencePositions[i].position};
			arrow.transform.DOPath (wayPoints, _moveDuration, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetEase (moveType).SetDelay(_apearDelay).SetLookAt(0.01f);
			i++;
		}
	}

	void FairyReachedCallback()
	{
		// The true argument completes every running tween before killing it, so fades and moves
		// still in progress end before the next point starts its own.
		DOTween.KillAll (true);

		_fairy.OnFairyReachedPoint -= FairyReachedCallback;
		if (_nextConnectionPoint.isLastPoint) {
			Debug.Log ("DONE!");
			if (OnFairyReachedEvent != null)
				OnFairyReachedEvent (true);
			return;
		}

		foreach (I_ArrowSequence arrow in _referenceArrows) 
			arrow.gameObject.SetActive (false); 
		enabled = false;
		
		_nextConnectionPoint.ActivatePoint();

		if (OnFairyReachedEvent != null)
			OnFairyReachedEvent (false);
	}

	void OnArrowClick (I_ArrowSequence target, MouseEventType type)
	{
		if (type == MouseEventType.CLICK) {
			// The clicked arrow's index selects the next point. A wrong click also sets it, until
			// a correct click overwrites it.
			_nextConnectionPoint = _referencePoints [System.Array.IndexOf (_referenceArrows, target)];

			if (OnArrowClickEvent != null)
				OnArrowClickEvent (target._currentChildIndex == _requiredLetterIndex);
			if (target._currentChildIndex == _requiredLetterIndex) {
				DeactivateEvents (null, _referenceArrows);
				_fairy.DoFairyPath (new Vector3 [] { transform.position, target.transform.position, _nextConnectionPoint.transform.position });

			} else {
				Debug.Log ("Bad!");
			}	
			DeactivateEvents (target);
		}
	}

	void DeactivateEvents (I_ArrowSequence _arrow = null, I_ArrowSequence[] _arrows = null)
	{
		if (_arrow != null) {
			SpriteRenderer [] sprites = _arrow.GetComponentsInChildren<SpriteRenderer> ();
			foreach (SpriteRenderer sprite in sprites)
				sprite.DOFade (0, _fadeDuration).SetDelay (_apearDelay);
			
			_arrow.GetComponent<I_ArrowMouseEventSystem>().MouseEvent -= OnArrowClick;
		}

		if (_arrows != null) {
			foreach (I_ArrowSequence arrow in _arrows) {
				SpriteRenderer [] sprites = arrow.GetComponentsInChildren<SpriteRenderer> ();
				foreach (SpriteRenderer sprite in sprites)
					sprite.DOFade (0, _fadeDuration).SetDelay (_apearDelay);
				
				arrow.GetComponent<I_ArrowMouseEventSystem>().MouseEvent -= OnArrowClick;
			}
		}
	}
}
