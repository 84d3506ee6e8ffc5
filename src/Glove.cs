/*
 * A glove that flies into place and reports clicks. Move stores the current position as
 * StartPosition, starts an eased tween toward the target and listens for mouse events on
 * CurrentChild. Clicking is enabled only when that tween completes, and a MOUSE_DOWN raises
 * OnGloveClick only while canClick is set and no tween is playing. MoveBack returns the glove to
 * StartPosition, and DoGloveFade fades the child sprite and then destroys the glove.
 */
using UnityEngine;
using DG.Tweening;
using SelbeRio.Animation;
using SelbeRio.Visual;
using SelbeRio.Sound;
using SelbeRio.Events;

public class Glove : ObjectSequence
{
    public bool hasPair = false;
    public bool canClick = false;
    // TWEEN INSTANCE
    Tween gloveTween = null;

    #region Properties

    public Vector3 StartPosition { get; private set; }

    public bool inTransition
    {
        get
        {
            // True only while the stored tween is active and still playing, so a completed or
            // killed tween reads as false.
            return (gloveTween.IsActive() ? gloveTween.IsPlaying() : false);
        }

        private set { }
    }

    public Tween GloveTween
    {
        get
        {
            return gloveTween;
        }
        private set
        {
            gloveTween = value;
        }
    }

    #endregion

    #region Events

    public event UnityEngine.Events.UnityAction<Glove> OnGloveClick;

    private void Glove_MouseEvent(GameObject target, MouseEventType type)
    {
        if (!canClick)
            return;

        if (type == MouseEventType.MOUSE_DOWN)
        {
            if (!inTransition)
            {
                if (OnGloveClick != null)
                    OnGloveClick.Invoke(this);
            }
        }
    }

    #endregion

    #region Basic Functions

    public void Move(Vector3 position, float duration)
    {
        StartPosition = base.transform.position;
        // The 0.25 s delay runs before the OutExpo move, and canClick turns true only when the
        // move completes.
        GloveTween = transform.DOMove(position, duration).SetEase(Ease.OutExpo).SetDelay(0.25f).OnComplete(() => 
        {
            canClick = true;
        }
        );

        CurrentChild.GetOrAddComponent<MouseEventSystem>().MouseEvent += Glove_MouseEvent;

    }

    public void DoGloveFade(float delay = 0.0f)
    {
        CurrentChild.GetComponent<SpriteRenderer>().DOFade(0.0f, 0.5f).SetDelay(delay).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    public void MoveBack(float duration)
    {
        // Replacing GloveTween makes inTransition follow the return trip.
        GloveTween = transform.DOMove(StartPosition, duration).SetEase(Ease.InOutExpo);
    }
    #endregion
};
