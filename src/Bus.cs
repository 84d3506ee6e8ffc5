/*
 * Moves a bus along X with DOTween and raises OnPointReached on arrival, handing back the target X
 * and the reload flag unchanged. The number shown by busNumberSequence also serves as the kid
 * count.
 */
using UnityEngine;
using UnityEngine.Events;
using SelbeRio.Visual;
using DG.Tweening;

public class Bus : MonoBehaviour {

    public enum BusState {
        STAND,
        MOVING
    }

    public Ease entryType = Ease.Linear;
    public Ease exitType = Ease.Linear;

    public float stationX;
    public ObjectSequence busNumberSequence;
    public event UnityAction<float, bool> OnPointReached;
    Vector3 startPosition;
    public float moveDuration;

    public BusState busState;

    public void Awake() {
        startPosition = transform.position;
    }

    /// <summary>
    /// The ease depends on the target: moving to stationX uses entryType, and any other X uses
    /// exitType.
    /// </summary>
    public void MoveBus(float X, bool reload) {

        busState = BusState.MOVING;

        transform.DOMoveX(X, moveDuration).SetEase(X == stationX ? entryType : exitType).OnComplete(() => {

            if (OnPointReached != null)
                OnPointReached(X, reload);
        });
    }

    /// <summary>
    /// Goes back to the position captured in Awake and shows number 0.
    /// </summary>
    public void ResetBus() {
        SetNumber(0);
        transform.position = startPosition;
    }

    public void SetNumber(int number) {
        busNumberSequence.setCurrentChildIndex(number);
    }

    /// <summary>
    /// Reads the sequence's current child index, so after SetNumber(3) this returns 3; the setter
    /// does nothing.
    /// </summary>
    public int kidsCount {
        get { return (int)busNumberSequence.CurrentChildIndex; }
        private set { }
    }
}
