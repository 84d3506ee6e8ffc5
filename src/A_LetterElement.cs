/*
 * Shows or hides a letter slot's current nested image through a disintegration shader value and
 * passes its mouse input upward. Integrate drives the value up toward 1 and Desintegrate down
 * toward 0 over frames, with InTransition true until the target is reached. Each call looks the
 * effect up on the current child of the current child, so both child indexes must be set first.
 * Clicks are forwarded only when no transition runs and the value is at most 0.5; hover events
 * only while captureMouseEvents is true.
 */
using SelbeRio.Events;
using SelbeRio.Visual;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class A_LetterElement : ObjectSequence
{
    [Header("References")]
    public _2dxFX_DesintegrationFX desintegrationFX;
    [ReadOnly]
    public bool isGoodElement;
    public bool InTransition { get; private set; }

    public event Action<A_LetterElement> OnElementClickEvent;
    public event Action<string> OnElementEnter;
    public event Action OnElementExit;
    public bool captureMouseEvents = true;

    public void Start()
    {
        gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += OnElementClick;
    }

    public void Integrate()
    {
        desintegrationFX = this.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<_2dxFX_DesintegrationFX>();
        InTransition = true;
        StartCoroutine(DoFXIntegration(1));
        // A slot being integrated stops reporting hover, so its sound is no longer triggered.
        captureMouseEvents = false;
    }

    public void Desintegrate()
    {
        captureMouseEvents = true;
        desintegrationFX = this.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.GetComponent<_2dxFX_DesintegrationFX>();
        InTransition = true;
        StartCoroutine(DoFXIntegration(-1));
    }

    private IEnumerator DoFXIntegration(int side)
    {
        // Side 1 targets 1 and any other side targets 0. The step is deltaTime times side, so a
        // full sweep takes about one second: at 60 fps each frame adds about 0.0167, and the value
        // passes 0.975 after about 59 frames.
        float maxNumber = side == 1 ? 1.0f : 0.0f;

        while (true)
        {
            desintegrationFX.Desintegration += 0.01f * Time.deltaTime * side * 100;

            // For side 1 this stops once the value exceeds 0.975; for side -1 once it is below
            // 0.025.
            if ((desintegrationFX.Desintegration - maxNumber) * side > -0.025f)
            {
                Debug.LogFormat("Transition end!");
                InTransition = false;
                break;
            }

            yield return null;
        }

        // Snaps exactly to the target after stopping within 0.025 of it.
        desintegrationFX.Desintegration = maxNumber;
    }

    private void OnElementClick(ObjectSequence target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            // A value above 0.5 means the image is mostly dissolved, so the click is dropped.
            if (InTransition || desintegrationFX.Desintegration > 0.5f)
            {
                return;
            }

            OnElementClickEvent?.Invoke(this);
        }

        if (captureMouseEvents)
        { 
            if (type == MouseEventType.ENTER)
            {
                // The image's GameObject name is what listeners match against clip names.
                string songName = CurrentChild.GetComponent<ObjectSequence>().CurrentChild.name + "";
                OnElementEnter?.Invoke(songName);
            }
            if (type == MouseEventType.EXIT)
            {
                OnElementExit?.Invoke();
            }
        }
    }
}
