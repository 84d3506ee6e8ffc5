/*
 * Drives one question panel. Awake wires hover and click events onto each numbered button, sets
 * button i to child i (so it stands for i+1), records the ladder's resting y and hides the
 * figure's number display. DisplayLadder slides the ladder to y -4.66 and enables clicks only when
 * the slide ends. A click reports through OnGoodTargetClick whether its number equals the active
 * element's count for figureType. A match disables clicks and shows that number. HideLadder slides
 * back and raises OnStuffComplete. Reset hides the number and re-enables the button colliders.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SelbeRio.Visual;
using DG.Tweening;
using SelbeRio.Events;
using System.Linq;

public class FigureStuffController : MonoBehaviour
{
	/// <summary>
	/// The cast to int indexes FiguresCountArray, so this order must match that array.
	/// </summary>
	public enum FigureType { SQUARE, CIRCLE, TRIANGLE,RECTANGLE }

    [Header("General References")]
	public GameObject numbersLadder;

	[ReadOnly]
	public FigureElement currentActivedElement;

	public event UnityAction OnStuffComplete;
	public event UnityAction<FigureStuffController, ObjectSequence, bool> OnGoodTargetClick;
	public event UnityAction OnFigureOver;

	public ObjectSequence[] squareButtonsSequence;


	[Space(10f)]
	[Header("Settings")]
	public float moveDuration;
	public Ease moveType = Ease.Linear;

	public FigureType figureType = FigureType.TRIANGLE;

	ObjectSequence figureSequence;
	ObjectSequence figureNumber;
	bool interactable = false;
	float start_Y;

	void Awake()
	{
		if(Application.isPlaying)
		{
			foreach(ObjectSequence sequence in squareButtonsSequence)
			{
				sequence.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnSquareSequenceClick;
			}

			MouseEventProccessor.Instance.captureMouseMouveEvents = true;


			for(int i = 0; i<squareButtonsSequence.Length; i++)
			{
				squareButtonsSequence[i].setCurrentChildIndex(i);
			}

			start_Y = numbersLadder.transform.localPosition.y;

			figureSequence = transform.GetChild(0).GetComponent<ObjectSequence>();

			// The number display is the last ObjectSequence under the first child.
			figureNumber = figureSequence.GetComponentsInChildren<ObjectSequence>().Last();

			figureNumber.gameObject.SetActive(false);
		}
	}

	void OnSquareSequenceClick(ObjectSequence target, MouseEventType type)
	{
		if(type == MouseEventType.CLICK && interactable)
		{
			// Stops any hover tween, then scales to 1.2 and back to 1, 0.15 s each.
			target.transform.DOKill();
			target.transform.DOScale(1.2f, 0.15f).SetEase(Ease.OutBack);

			if(OnGoodTargetClick != null)
			{
				// For example, a button on child 2 stands for 3, and the result is good when
				// FiguresCountArray[(int)figureType] is 3.
				OnGoodTargetClick(this, target, (target.CurrentChildIndex+1) == currentActivedElement.FiguresCountArray[(int)figureType]);
			}

			target.transform.DOScale(1f, 0.15f).SetEase(Ease.OutBack).SetDelay(0.15f);

			if((target.CurrentChildIndex + 1) == currentActivedElement.FiguresCountArray[(int)figureType])
			{
				interactable = false;
				figureNumber.gameObject.SetActive(true);
				// The number display uses the same child index as the matching button.
				figureNumber.setCurrentChildIndex(target.CurrentChildIndex);
			}
		}

		if(type == MouseEventType.ENTER)
		{
			if(OnFigureOver != null)
			{
				OnFigureOver();
			}

			target.transform.DOKill();
			target.transform.DOScale(1.05f, 0.25f);
			// Hover tilts the button by a random angle between -10 and 10 degrees; EXIT restores
			// it.
			target.transform.DORotate(new Vector3(0,0,UnityEngine.Random.Range(-10f, 10f)), 0.25f).SetEase(Ease.OutBack);
		}

		if(type == MouseEventType.EXIT)
		{
			target.transform.DOKill();
			target.transform.DOScale(1f, 0.25f);
			target.transform.DORotate(Vector3.zero, 0.25f).SetEase(Ease.OutBack);
		}
	}

	public void Reset()
	{
		figureNumber.gameObject.SetActive(false);

		foreach(ObjectSequence sequence in squareButtonsSequence)
		{
			sequence.GetComponent<BoxCollider2D>().enabled = true;
		}
	}

	public void DisplayLadder()
	{
		numbersLadder.transform.DOLocalMoveY(-4.66f, moveDuration, false).SetEase(moveType).OnComplete(
			delegate
			{
				interactable = true;
			});
	}

	public void HideLadder()
	{
		numbersLadder.transform.DOLocalMoveY(start_Y, moveDuration, false).SetEase(moveType).OnComplete(
			delegate
			{
				if(OnStuffComplete != null)
				{
					OnStuffComplete();
				}
			});
	}
}
