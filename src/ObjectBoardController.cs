/*
 * Moves a board vertically. Awake places it at (0, START_Y), Start tweens it to SCREEN_Y and
 * raises Ready, and DoBackward tweens it back to START_Y, raises OnDone and destroys it. Both
 * moves use moveDuration and moveType, and handlers attached right after Instantiate are in place
 * before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using SelbeRio.Visual;

public class ObjectBoardController : ObjectSequence
{
    public float moveDuration;
    public Ease moveType = Ease.Linear;

    public float SCREEN_Y;
    public float START_Y;

    public event UnityAction OnDone;
    public event UnityAction Ready;

    public void Awake()
    {
        transform.position = new Vector3(0.0f, START_Y);
    }

    public void Start()
    {
        transform.DOMoveY(SCREEN_Y, moveDuration).SetEase(moveType).OnComplete(() => 
        {
            if (Ready == null)
                return;
            Ready.Invoke();
        });
    }

    public void DoBackward()
    {
        transform.DOMoveY(START_Y, moveDuration).SetEase(moveType).OnComplete(() =>
        {
            if (OnDone != null)
                OnDone.Invoke();

            Destroy(gameObject);
        });
    }
};
