/*
 * The bubble that brings a vehicle to be sorted: vehicles shows one vehicle, and vehicleTypes gives
 * each vehicle's medium as the index of its arrow and medium. Sent to its medium, it flies to the
 * slot-th place there and raises FinalMoveDone.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using SelbeRio.Visual;

public class VehicleBubble : MonoBehaviour {
    public ObjectSequence vehicles;
    public int[] vehicleTypes;

    public Vector3 slotOffset = new Vector3(1, 0, 0);
    public float moveDuration = 1;

    public event UnityAction FinalMoveDone;

    public int CurrentVehicleTypeIndex {
        get { return vehicleTypes[vehicles.CurrentChildIndex]; }
    }

    public void MoveToFinalPosition(Vector3 target, int slot) {
        transform.DOMove(target + slotOffset * slot, moveDuration).OnComplete(() => {
            if (FinalMoveDone != null) {
                FinalMoveDone();
            }
        });
    }
}
