/*
 * A clickable wand. Init moves it to a set height after a delay, and it becomes active only when
 * that move finishes. A mouse-down while active deactivates it and reports it through
 * OnWandClickEvent, so each rise gives at most one click. DoReset deactivates the wand and tweens
 * it back to the position recorded in Start.
 */
using System;
using DG.Tweening;
using SelbeRio.Events;
using UnityEngine;

public class VowelsWandEventListener : MonoBehaviour
{
    public float FixedDelay { get; private set; } = 0.01f;

    [SerializeField] private int wandNumber;

    public int WandNumber
    {
        get => wandNumber;
        private set => wandNumber = value;
    }

    public bool Active { get; private set; }

    [SerializeField] private float Y_POSITION;
    [SerializeField] private float moveDuration;

    public Action<VowelsWandEventListener> OnWandClickEvent;

    [SerializeField] private Ease moveType = Ease.Linear;

    private Vector3 defaultPosition = Vector3.zero;

    private void Start()
    {
        gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnWandClick;
        // The position is captured once in Start, and DoReset always returns to it.
        defaultPosition = transform.position;
    }

    public void Init(float delay)
    {
        // Killing earlier tweens keeps an older rise's completion callback from setting Active
        // later.
        transform.DOKill();
        this.Active = false;
        transform.DOMoveY(Y_POSITION, moveDuration)
            .SetDelay(delay)
            .SetEase(moveType).OnComplete(()=> { this.Active = true; });
    }

    public void DoReset()
    {
        this.Active = false;
        transform.DOMove(defaultPosition, moveDuration)
            .SetDelay(FixedDelay)
            .SetEase(Ease.InOutExpo);
    }

    private void OnWandClick(GameObject target, MouseEventType type)
    {
        if (type != MouseEventType.MouseDown)
        {
            return;
        }

        if (!Active)
        {
            return;
        }
        
        // Deactivating before invoking the event means a second click is ignored until the next
        // Init completes.
        this.Active = false;
        OnWandClickEvent?.Invoke(this);
    }
}
