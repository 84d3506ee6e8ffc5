/*
 * Represents a shape the player can click in the bear game: clicks are forwarded through
 * OnShapeClickAction only while the bear is READY, and HandleResult plays the outcome.
 * HandleResult raises OnCorrectShapeClicked for either result, after a correct one has sent the
 * bear to the shape and waited for it to leave MOVING, then dissolves the shape.
 */
using UnityEngine;
using System.Collections;
using SelbeRio.Events;
using DG.Tweening;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using System;

public class ClickableShape : MonoBehaviour {

    [Header("References")]
    [SerializeField] _2dxFX_DesintegrationFX desintegrationFX;

    public int sortingOrder;
    public string sortingLayerName;

    public float waitDelay = 1;

    public string ShapePlaceString { get; set; }

    public Action<ClickableShape> OnShapeClickAction;

    public Action OnCorrectShapeClicked;

    public bool InTransition { get; set; }

    /// <summary>
    /// side is the target Desintegration amount, so 1 dissolves the shape and 0 restores it;
    /// InTransition stays true until the tween ends.
    /// </summary>
    public void DoFxIntegration(float side) {
        
        InTransition = true;

        desintegrationFX = GetComponent<_2dxFX_DesintegrationFX>();

        DOTween.To(() => 
            desintegrationFX.Desintegration, 
            x => desintegrationFX.Desintegration = x, 
            side, 
            waitDelay).OnComplete( 
                        () => {
                            InTransition = false;
                        });
    }

    public void HandleResult(bool correct) {

        InTransition = true;

        StartCoroutine(executeResult(correct));
    }

    public void AssignInfo (string shapePlaceString) {

        ShapePlaceString = shapePlaceString;
        gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnShapeClick;

    }

    IEnumerator executeResult(bool correct) {
        if (correct) {

            Bear.Instance.MoveTo(transform.position);
            Bear.Instance.sortingOrder = sortingOrder;
            Bear.Instance.sortingLayer = sortingLayerName;
            while (Bear.Instance.bearState == Bear.BearState.MOVING) {
                yield return null;
            }
        }

        OnCorrectShapeClicked?.Invoke();

        // Unsubscribing here stops the shape from raising further clicks after a result, correct
        // or not.
        GetComponent<MouseEventSystem>().MouseEvent -= OnShapeClick;

        // A correct shape waits waitDelay before dissolving over one second; a wrong one starts at
        // once.
        DOTween.To(() =>
            desintegrationFX.Desintegration,
            x => desintegrationFX.Desintegration = x,
            1,
            1).SetDelay(correct ? waitDelay : 0);

    }

    void OnShapeClick (GameObject target, MouseEventType type) {
        if (type == MouseEventType.CLICK) {
            if (Bear.Instance.bearState != Bear.BearState.READY) return;
            OnShapeClickAction?.Invoke(this);
        }
    }

}
