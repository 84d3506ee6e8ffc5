/*
 * Moves an element along a fixed waypoint path and raises OnElementDestroy with true when the path
 * finishes; S_ElementSpawner treats that as a miss.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class S_PathController : MonoBehaviour
{

    public S_Element Element { get; private set; }
    public S_Crate SelectedCrate { get; private set; }
    public DOTweenPath _path;
    Vector3[] path_waypoints = new Vector3[] { new Vector3(5.170061f, 4.479248f, 0), new Vector3(-2.869526f, 4.434672f, 0), new Vector3(-2.742964f, 2.142307f, 0), new Vector3(6.624187f, 1.89126f, 0), new Vector3(6.993632f, -0.9122587f, 0), new Vector3(4.12287f, -1.349984f, 0), new Vector3(-0.03846037f, -1.307935f, 0), new Vector3(-4.411026f, -1.274429f, 0), new Vector3(-8.178338f, -1.311861f, 0) };

    public event Action<bool> OnElementDestroy;
    public int minValue;

    void TweenDone()
    {
        if (OnElementDestroy != null)
            OnElementDestroy(true);
    }

    public void DoElementPath(S_Element target, float speed, Ease moveType)
    {
        Element = target;
        // speed is passed as DOPath's duration, so a larger value makes the trip slower. The
        // element follows a CatmullRom curve through every waypoint.
        Element.transform.DOPath(path_waypoints, speed, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(moveType).OnComplete(TweenDone);
    }
}
