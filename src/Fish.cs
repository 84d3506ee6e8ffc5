/*
 * A fish sequence with a child letter sequence. Flip mirrors both by setting their x scale to the
 * direction. MoveToDirection tweens the fish to a point and destroys it, and any destruction
 * raises OnFishKill.
 */
using System.Linq;
using DG.Tweening;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.Events;

public class Fish : ObjectSequence
{
    public Vector3[] rightFishHookPositions;
    public Vector3[] leftFishHookPositions;

    public ObjectSequence LetterSequence
    {
        // Returns the first ObjectSequence among the children other than the fish itself, looked
        // up again on every read. The setter ignores its value.
        get => GetComponentsInChildren<ObjectSequence>().FirstOrDefault(x => x.gameObject != gameObject);
        set {}
    }

    public void Flip(int direction)
    {
        var baseScale = transform.localScale;
        // The direction becomes the raw x scale, so 1 and -1 keep the size and only mirror; other
        // values also stretch. The letter gets the same scale.
        baseScale.x = direction;
        transform.localScale = baseScale;
        LetterSequence.transform.localScale = baseScale;
    }

    public event UnityAction OnFishKill;

    public void OnDestroy()
    {
        // Unity calls this whenever the object is destroyed, whether by the move tween or by
        // anything else.
        OnFishKill?.Invoke();
    }

    public float getScale()
    {
        return transform.localScale.x;
    }

    public void MoveToDirection(Vector3 target, float duration, Ease moveType)
    {
        transform.DOMove(target, duration).SetEase(moveType).OnComplete(()=> { Destroy(gameObject); });
    }
}
