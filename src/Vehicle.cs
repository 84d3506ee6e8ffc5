/*
 * Holds the name used to look up a vehicle's voice clip.
 */
using UnityEngine;
using DG.Tweening;

public class Vehicle : MonoBehaviour {
    public string vehicleName = string.Empty;
}
