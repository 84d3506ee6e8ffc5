/*
 * A clickable object that tweens from a start point to a target and then either waits for clicks
 * or removes itself. Move with complete false puts it at (start_x, start_y), marks it MOVING, and
 * ends in READY with OnReady raised. Move with complete true also shrinks it to half scale and
 * calls SelfDestroy when the move ends. Mouse-down raises OnClick only while READY, passing
 * whether child index 0 is shown.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using SelbeRio.Visual;
using SelbeRio.Events;

public class C_Sequence : ObjectSequence
{
    public float start_x;
    public float start_y;

    public State sequenceState;

    public event UnityAction<bool> OnDestroyEvent;
    public event UnityAction OnReady;
    public event UnityAction<bool> OnClick;

    public enum State
    {
        IDLE,
        MOVING,
        READY
    }

    public void Start()
    {
        if (Application.isPlaying)
        {
            // Guarded by Application.isPlaying, so the mouse component is only added in play mode.
            gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += new GenericMouseEvent<ObjectSequence>.MouseDelegate(C_ObjectSequence_MouseEvent);
        }
    }

    private void C_ObjectSequence_MouseEvent(ObjectSequence target, SelbeRio.Events.MouseEventType type)
    {
        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (sequenceState != State.READY)
                return;

            if (OnClick != null)
                OnClick(CurrentChildIndex == 0);
        }
    }

    public void Move(float x, float y, float duration, Ease moveType, bool complete)
    {
        if (!complete)
            transform.position = new Vector3(start_x, start_y);

        sequenceState = State.MOVING;

        if(complete)
            transform.DOScale(0.5f, duration);

        transform.DOMove(new Vector3(x, y, 0), duration).SetEase(moveType).OnComplete(()=>
        {
            if (complete)
                SelfDestroy(true, true);
            else
            {
                sequenceState = State.READY;

                if (OnReady != null)
                    OnReady();
            }
        });
    }

    public void SelfDestroy(bool animLetter, bool withDelay)
    {
        if (OnDestroyEvent != null)
            OnDestroyEvent(animLetter);
        // OnDestroyEvent is raised before Destroy is scheduled. With withDelay true the object
        // stays in the scene for 0.75 seconds longer.
        Destroy(gameObject, withDelay ? 0.75f : 0);
    }
}
