/*
 * A leaf bearing a letter that can be clicked once, then moved or thrown, and finally dissolved
 * and destroyed. A click marks it verified, raises all its sprites one sorting step and reports it
 * through OnLeafClickEvent. Move tweens it to a transform, then reports through OnLeafStateChanged
 * whether the letter index is 0; Jump instead makes one jump and raises OnLeafJumpDone. Both then
 * call KillMe, which dissolves the current letter and leaf images together, and the effect
 * coroutines destroy the GameObject when done.
 */
using DG.Tweening;
using SelbeRio.Visual;
using System;
using System.Collections;
using UnityEngine;

public class Leaf : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private ObjectSequence leafLetterSequence;
    [SerializeField] private ObjectSequence leafSequence;
    public bool verified { get; private set; }
    /// <summary>
    /// The letter is the current child index of the letter sequence; setting it switches the shown
    /// letter.
    /// </summary>
    public int LetterIndex { get { return (int)leafLetterSequence.CurrentChildIndex; } private set { leafLetterSequence.setCurrentChildIndex(value); } }

    [Header("Settings")]
    [SerializeField]
    private float moveDuration = 0.0f;
    [SerializeField]
    private Ease moveType = Ease.Linear;
    [SerializeField]
    private float jumpPower = 0.0f;
    [SerializeField]
    private float jumpDuration = 0.0f;

    public Action<Leaf> OnLeafClickEvent;
    public Action<bool> OnLeafStateChanged;
    public Action OnLeafJumpDone;

    public GameObject[] Children { get { return leafLetterSequence.children; } }

    public void Start()
    {
        if (leafLetterSequence == null)
        {
            // Only the letter sequence is checked; the loop below also needs leafSequence.
            throw new Exception("Please assign " + typeof(ObjectSequence) + " reference!");
        }

        foreach (GameObject child in leafSequence.children)
        {
            // Every leaf image gets its own click source, so clicking whichever one is shown
            // counts.
            child.gameObject.AddComponent<SelbeRio.Events.MouseEventSystem>().MouseEvent += OnLeafClick;
        }
    }

    public void Initialize(int LetterIndex)
    {
        this.LetterIndex = LetterIndex;
    }

    public void Move(Transform destinationTransform)
    {
        transform.DOMove(destinationTransform.position, moveDuration).SetEase(moveType).OnComplete(HandleTweenDone);
    }

    public void Jump(Transform jumpTarget)
    {
        // DOKill stops any running tween on this transform without completing it, so a pending
        // Move no longer reaches HandleTweenDone.
        transform.DOKill();
        Tween jumpTween = transform.DOLocalJump(jumpTarget.position, jumpPower, 1, jumpDuration).OnComplete(HandleJumpDone);
    }

    public void HandleJumpDone()
    {
        OnLeafJumpDone?.Invoke();

        KillMe();
    }

    public void KillMe()
    {
        _2dxFX_DesintegrationFX mouseFX = this.leafSequence.CurrentChild.GetComponent<_2dxFX_DesintegrationFX>();
        _2dxFX_DesintegrationFX spinnerFX = this.leafLetterSequence.CurrentChild.GetComponent<_2dxFX_DesintegrationFX>();
        

        // Both effects dissolve at the same rate; each coroutine ends by destroying the leaf.
        StartCoroutine(DoFXIntegration(1, spinnerFX));
        StartCoroutine(DoFXIntegration(1, mouseFX));
    }

    private void OnLeafClick(GameObject target, SelbeRio.Events.MouseEventType type)
    {
        if (type == SelbeRio.Events.MouseEventType.CLICK)
        {
            if(verified)
            {
                return;
            }

            // Set before notifying, so repeated clicks are ignored from here on.
            verified = true;

            IncrementSortingOrder();

            OnLeafClickEvent?.Invoke(this);
        }
    }

    private void HandleTweenDone()
    {
        // Letter child 0 is the one that counts as fitting the hole.
        bool fitsCorrectHole = LetterIndex == 0;

        OnLeafStateChanged?.Invoke(fitsCorrectHole);

        KillMe();
    }

    private void IncrementSortingOrder()
    {
        foreach (GameObject child in Children)
        {
            SpriteRenderer r = child.GetComponent<SpriteRenderer>();
            r.sortingOrder++;
        }

        foreach (GameObject child in leafSequence.children)
        {
            SpriteRenderer r = child.GetComponent<SpriteRenderer>();
            r.sortingOrder++;
        }
    }

    private IEnumerator DoFXIntegration(int side, _2dxFX_DesintegrationFX desintegrationFx)
    {
        // Same stepping as the letter slot: about one second to pass 0.975 with side 1. Here the
        // end kills this transform's tweens and destroys the leaf instead of snapping the value.
        float maxNumber = side == 1 ? 1.0f : 0.0f;

        while (true)
        {
            desintegrationFx.Desintegration += 0.01f * Time.deltaTime * side * 100;

            if ((desintegrationFx.Desintegration - maxNumber) * side > -0.025f)
            {
                Debug.LogFormat("Transition end!");
                break;
            }

            yield return null;
        }

        transform.DOKill();
        Destroy(gameObject);
    }
}
