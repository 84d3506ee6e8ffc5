/*
 * Controls one clickable picture slot: it slides between its starting position and a screen
 * position, shows a hover overlay, and reports clicks with its current child index to
 * eventClickSender. ready is false while sliding out so the gameplay manager can wait for it, and
 * CanClick becomes true only after a slide-in has finished.
 */
using UnityEngine;
using SelbeRio.Visual;
using SelbeRio.Events;
using System.Collections;
using DG.Tweening;
using System;

public class ClickableObjectSequence : ObjectSequence {

    [Header("References")]
    [SerializeField] GameObject overlay;

    [ReadOnly] public bool ready;

    public Action<int, ClickableObjectSequence> eventClickSender;

    Vector3 initPosition;
    Vector3 screenPosition;

    [Header("Settings")]
    [SerializeField] float moveDuration = .5f;

    public bool CanClick { get; set; }

    public void Awake() {
        // The scene position at Awake is the rest point that MoveOut returns to.
        initPosition = transform.position;
        ready = true;
    }

    public void Start() {

        if (Application.isPlaying) {

            if (!overlay) throw new Exception("Please asign overaly instance!");

            gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += doImageClick;
            MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        }

    }

    public void MoveIn(Vector3 position) {
        screenPosition = position;
        StartCoroutine(MoveIn());
    }

    public void MoveOut(int x = 0) {
        StartCoroutine(MoveOut());
    }

    public void CheckResult(bool correct) {

        // Grayscale marks a wrong pick and is removed from every child after the next MoveOut.
        if (!correct) CurrentChild.AddComponent<_2dxFX_GrayScale>();

        CanClick = false;
    }

    IEnumerator MoveOut() {

        ready = false;

        Tween targetTween = transform.DOMove(initPosition, moveDuration, false).SetEase(Ease.InExpo);

        yield return targetTween.WaitForCompletion();

        foreach (GameObject child in children) {
            if (child.GetComponent<_2dxFX_GrayScale>()) Destroy(child.GetComponent<_2dxFX_GrayScale>());
        }

        ready = true;
    }

    IEnumerator MoveIn() {

        // Slide-in starts 0.3s after the call, and clicks stay disabled until it completes.
        yield return new WaitForSeconds(.3f);

        Tween targetTween = transform.DOMove(screenPosition, moveDuration, false).SetEase(Ease.OutExpo);

        yield return targetTween.WaitForCompletion();

        CanClick = true;
    }

    void doImageClick(ObjectSequence target, MouseEventType type) {

        if (type == MouseEventType.CLICK && CanClick) {

            // Clicks landing on a 2D collider named "char" are ignored, and the overlay is not
            // shown over it.
            if (isOverChar()) return;

            eventClickSender?.Invoke((int)target.CurrentChildIndex, this);

            if (overlay.activeSelf) overlay.SetActive(false);
        }

        if (type == MouseEventType.ENTER || type == MouseEventType.OVER) {
            if (!isOverChar() && CanClick) overlay.SetActive(true);
        }

        if (type == MouseEventType.EXIT) {
            overlay.SetActive(false);
        }

    }

    bool isOverChar() {

        Vector2 mouseWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D hit = Physics2D.Raycast(mouseWorldPosition, Vector2.zero);

        return hit.collider != null && hit.collider.name == "char";

    }

}
