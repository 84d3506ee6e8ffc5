/*
 * A flower carries the membership name that FlowerMembership compares with a can's charName, and
 * it blinks through the DOTweenAnimation on the same object.
 */
using UnityEngine;
using DG.Tweening;

public class Flower : MonoBehaviour {

	public string membershipName = string.Empty;
	[ReadOnly]
	public DOTweenAnimation blinkTween;

	// Use this for initialization
	public void Awake () {
		blinkTween = GetComponent<DOTweenAnimation> ();
	}

	public void DoBlink() {
		blinkTween.DORestart ();
	}

	public void StopBlink()
	{
		GetComponent<SpriteRenderer> ().color = Color.white;
		blinkTween.DOTogglePause ();
	}
}
