/*
 * Moves a single bear sprite to a target point, dissolves it, snaps it back to where it started
 * and fades it in again. bearState tracks that cycle so other scripts can wait for READY before
 * acting, and the sorting layer and order set for a trip are restored once the bear is READY.
 * Start must have run before MoveTo or the sorting properties are used, since it caches the
 * renderer, the defaults and the time calculator.
 */
using DG.Tweening;
using SelbeRio.Visual;
using UnityEngine;

public class Bear : MonoBehaviour {

    [SerializeField] float distance;
    [SerializeField] float speed;

    [Header("Settings")]
    [SerializeField] Ease moveType = Ease.Linear;
    [SerializeField] float waitDelay = 1;
    
    [Header("References")]
    [SerializeField] _2dxFX_DesintegrationFX desintegrationFX;

    TimeCalculator speedTimeCalculator;

    Vector3 defaultPosition;

    SpriteRenderer _renderer;

    public static Bear Instance { get; private set; }

    string defaultSortingLayerName = "Layer4";

    public string sortingLayer {
        get { return _renderer.sortingLayerName; }
        // An empty string falls back to the layer read from the renderer in Start.
        set { _renderer.sortingLayerName = value == string.Empty ? defaultSortingLayerName : value; }
    }

    int defaultOrderIndex = 0;

    public int sortingOrder {
        get { return _renderer.sortingOrder; }
        set { _renderer.sortingOrder = value == defaultOrderIndex ? defaultOrderIndex : value; }
    }

    public enum BearState { READY, MOVING, RESSETING }
    public BearState bearState = BearState.READY;

    public void Awake() {
        if (Instance != null && Instance != this) {
            Destroy(gameObject);
        } else {
            Instance = this;
        }
    }

    public void Start() {
        speedTimeCalculator = new TimeCalculator(distance, speed);
        defaultPosition = transform.position;
        _renderer = GetComponent<SpriteRenderer>();
        defaultOrderIndex = _renderer.sortingOrder;
        defaultSortingLayerName = _renderer.sortingLayerName;
    }

    public void MoveTo(Vector3 movePosition) {

        bearState = BearState.MOVING;

        float moveTime = speedTimeCalculator.calcTime(transform.position, movePosition);

        // The move tween only sets RESSETING; the dissolve below runs on its own clock and does
        // not wait for the move to finish.
        transform.DOMove(movePosition, moveTime, false).SetEase(moveType).OnComplete(
            () => {
                bearState = BearState.RESSETING;
            }
        );

        // With waitDelay 1, the bear dissolves from 1s to 2s after the call, jumps home at 2s and
        // fades back in by 3s, then becomes READY.
        DOTween.To(() => 
            desintegrationFX.Desintegration, 
            x => desintegrationFX.Desintegration = x, 
            1, waitDelay).SetDelay(waitDelay).OnComplete(
            () => {

                transform.position = defaultPosition;

                DOTween.To(() => 
                    desintegrationFX.Desintegration, 
                    x => desintegrationFX.Desintegration = x, 
                    0, 
                    waitDelay).OnComplete(
                        () => {
                            bearState = BearState.READY;
                            sortingOrder = defaultOrderIndex;
                            sortingLayer = defaultSortingLayerName;
                        });

            }
        );
        
    }

}
