/*
 * Defines a clickable snowman base and its squash-and-jump version. Activate calls
 * DoSnowmanAnimation, which returns early while a previous animation runs or when interactable is
 * false, and otherwise starts three overlapping tweens. inTransition clears when the scale returns
 * to 1, and OnActionComplete fires with this snowman when the jump ends. SnowmanMouseEventSystem
 * is the generic mouse event bound to the controller type.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using SelbeRio.Visual;
using SelbeRio.GameUtil;
using SelbeRio.Events;

[System.Serializable]
public class SnowmanMouseEventSystem : GenericMouseEvent<SnowmanController> { }

public abstract class Snowman : MonoBehaviour
{
    public bool inTransition = false;
    public abstract event UnityAction<Snowman> OnActionComplete;
    public abstract void Activate();
    public bool interactable = true;
}

public class SnowmanController : Snowman
{
    #region public variables
    [Header("JUMP SETTINGS")]
    public float jumpDuration;

    public float jumpPower;
    public float jumpValue;
    public Ease jumpMode;

    [Header("SCALE SETTINGS")]
    public float scaleDuration;

    public float scaleValue;
    public Ease scaleMode;

    #endregion public variables

    #region events and methods

    public override event UnityAction<Snowman> OnActionComplete;

    public override void Activate()
    {
        DoSnowmanAnimation();
    }
    #endregion

    public void DoSnowmanAnimation()
    {
        if (inTransition || !interactable)
            return;
        inTransition = true;

        // Timeline with scaleDuration 0.2 and jumpDuration 0.5: squash from 0 to 0.2 s, restore
        // from 0.2 to 0.4 s (inTransition turns false at 0.4), and jump from 0.1 to 0.6 s. So
        // inTransition can clear before OnActionComplete fires.
        Tween snowmanTween = transform.DOScaleY(scaleValue, scaleDuration).SetEase(scaleMode);

        // assigning the return from the animation
        Tween scalingAnimationDown = transform.DOScaleY(1.0f, scaleDuration).SetDelay(scaleDuration).SetEase(scaleMode).
            OnComplete(() =>
            {
                inTransition = false;
            });

        // The jump lands at world y jumpValue, with x unchanged and z set to 0.
        Sequence jumpSequence = transform.DOJump(new Vector3(transform.position.x,
            jumpValue, 0.0f), // jump value head 
            jumpPower, // jump power,
            1, // jumpNumbers //
            jumpDuration)
            .SetDelay(scaleDuration / 2)
            .SetEase(jumpMode)
            .OnComplete(() =>
            {
                if (OnActionComplete != null)
                    OnActionComplete.Invoke(this);
            });
    }
};
