/*
 * Moves the fairy along a Catmull-Rom path lasting moveSpeed seconds, then straightens its
 * rotation and raises OnFairyReachedPoint.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class I_Fairy : MonoBehaviour {

    [Header("Settings")]
    public float moveSpeed;
    public Ease moveType = Ease.Linear;

    public Action OnFairyReachedPoint;

    public void DoFairyPath(Vector3[] _path) {
        transform.DOPath(_path, moveSpeed, PathType.CatmullRom, PathMode.TopDown2D).SetLookAt(.1f);
        // The delay equals the path duration, so straightening starts as the path ends.
        transform.DORotate(Vector3.zero, .5f).SetDelay(moveSpeed).SetEase(Ease.OutExpo).OnComplete(() => {
            OnFairyReachedPoint?.Invoke();
        });
    }

}
