/*
 * A clickable object that reports one permitted click and, on a correct result, slides its
 * animated part into place. A click counts only while canClick is true and only once, since
 * clicked is never cleared here. HandleResult(true) waits for the end of the frame and tweens the
 * Animator's transform along one axis to a serialized coordinate. It enables the Animator only
 * after the tween completes, with InTransition true in between.
 */
using DG.Tweening;
using SelbeRio.Events;
using System;
using System.Collections;
using UnityEngine;

public class ClickableObject : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    public Animator mouseAnimator;
    [SerializeField]
    private float POSITION_Y;
    [SerializeField]
    private float POSITION_X;
    public event Action<ClickableObject> OnObjectClickEvent;

    public bool InTransition { get; private set; }
    public bool IsAnimated { get; private set; }
    public bool canClick = false;
    private bool clicked;

    [Header("Settings")]
    [SerializeField]
    private string assignedString = string.Empty;
    [SerializeField]
    private float moveDuration = 0.5f;
    [SerializeField]
    private bool Y_Movement = true;
    [SerializeField]
    private DG.Tweening.Ease moveTypeIn = DG.Tweening.Ease.InExpo;

    public string AssignedString { get => assignedString; private set => assignedString = value; }
    private DG.Tweening.Tween moveTween;

    public void Start()
    {
        // Falls back to this object's Animator; it stays disabled so it does not play until the
        // move has finished.
        if (!mouseAnimator) mouseAnimator = GetComponent<Animator>();
        mouseAnimator.enabled = false;
        gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnObjectClick;
    }

    private void OnObjectClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            if (clicked || !canClick)
            {
                return;
            }

            OnObjectClickEvent?.Invoke(this);
            // Set after notifying, so the listener handles the click first and any later click is
            // dropped whatever the outcome.
            clicked = true;
        }
    }

    public void DoMouseAppear()
    {
        StartCoroutine(DoMouseAppearCoroutine());
    }

    public void HandleResult(bool correct)
    {
        // A wrong result leaves the object where it is.
        if (correct)
        {
            DoMouseAppear();
        }
    }

    private IEnumerator DoMouseAppearCoroutine()
    {
        yield return new WaitForEndOfFrame();

        InTransition = true;
        Vector3 _pos = Vector3.zero;
        // With Y_Movement the x stays and y moves to POSITION_Y, otherwise y stays and x moves to
        // POSITION_X; the two-argument Vector3 constructor sets z to 0.
        if (Y_Movement)
        {
            _pos = new Vector3(mouseAnimator.transform.localPosition.x, POSITION_Y);
        }
        else
        {
            _pos = new Vector3(POSITION_X, mouseAnimator.transform.localPosition.y);
        }

        moveTween = mouseAnimator.transform.DOLocalMove(_pos, moveDuration).SetEase(moveTypeIn);
        yield return moveTween.WaitForCompletion();

        mouseAnimator.enabled = true;
        InTransition = false;
    }
}
