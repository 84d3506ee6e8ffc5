/*
 * A singleton that controls Bubu's face and arm. SetBubuFace shows the face with the given index
 * and, one second later, switches back to face 1. Each call restarts that timer. The arm methods
 * play the serialized DOTween animation forward or backward.
 */
using System.Collections;
using DG.Tweening;
using SelbeRio.Visual;
using UnityEngine;

public class BubuKitchener_BubuController : MonoBehaviour
{
    public static BubuKitchener_BubuController Instance { get; private set; }

    public ObjectSequence bubuFaceSequence;

    [SerializeField] DOTweenAnimation armAnimation;

    public Tween ArmTween => armAnimation.tween;

    public void Awake()
    {

        // If a second instance appears, it destroys its own game object, so Instance keeps
        // pointing at the first one.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }

    }

    public void Init()
    {
        SetBubuFace(1);
    }

    public void SetBubuFace(int _index)
    {
        bubuFaceSequence.setCurrentChildIndex(_index);
        // Stopping the earlier coroutines means only the latest face change's one-second timer
        // runs. The reset to face 1 also goes through this method, so it starts another timer.
        this.StopAllCoroutines();
        this.StartCoroutine(ResetFaceRoutine());
    }

    IEnumerator ResetFaceRoutine()
    {
        yield return new WaitForSeconds(1);
        SetBubuFace(1);
    }

    public void MoveArmIn()
    {
        ArmTween.PlayForward();
    }

    public void MoveArmOut()
    {
        ArmTween.PlayBackwards();
    }
}
