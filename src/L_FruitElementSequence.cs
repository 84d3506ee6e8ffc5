/*
 * A spawned element of the L letter game. Its states are the two kinds of element, bad at 0 and
 * good at 1, and each kind is a sequence of pictures: InitElement shows one picture of the current
 * kind. MoveTo flies the element to the clicked target, shrinking it into Bubu when the target is
 * Bubu, and destroys it on arrival.
 */
using DG.Tweening;
using SelbeRio.Visual;
using UnityEngine;

public class L_FruitElementSequence : ObjectSequence
{
	public ObjectSequence GoodElementSequence;
	public ObjectSequence BadElementSequence;
	public float moveDuration = 0.7f;

	public void InitElement(int index)
	{
		CurrentChild.GetComponent<ObjectSequence>().setCurrentChildIndex(index);
	}

	public void MoveTo(Transform target, bool isBubu)
	{
		if (isBubu)
		{
			transform.DOScale(0f, moveDuration);
		}
		transform.DOMove(target.position, moveDuration).OnComplete(() => Destroy(gameObject));
	}
}
