/*
 * Tags a set ingredient with the ID of the matching clickable product and with whether it counts
 * as healthy in the sanity check.
 */
using UnityEngine;

public class BubuKitchener_ProductID : MonoBehaviour
{
    public int ID { get; set; }


    public bool itsHealthy;
    public bool ItsHealthy
    {
        get => itsHealthy;
        set => itsHealthy = value;
    }
}
