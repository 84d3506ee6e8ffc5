/*
 * Runs rounds of the letter game. LoadSet marks one or two random elements as good, shows a random
 * good image on them and a random bad image on the rest, and reveals every element. A clicked
 * element is hidden and reported through OnShapeClick; when the round's good count is reached, the
 * head plays its good animation and a coroutine hides all elements, waits until none is in
 * transition, then loads the next round, or raises OnGameEnd when the good-image randomizer has no
 * numbers left. Hover events are passed straight through.
 */
using SelbeRio.GameUtil;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class A_LetterSequence : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private A_LetterElement[] letterElements;
    [SerializeField] private int itemsFound;
    public event Action OnGameEnd;

    [Header("Settings")]
    [SerializeField, ReadOnly] private int goodToBe = 2;
    public Action OnLevelLoad;
    public Action<bool, A_LetterElement> OnShapeClick;
    private Randomizer sequenceElementRandomizer;
    private Randomizer goodElementChildRandomizer;

    public Action<string> OnElementEnter;
    public Action OnElementExit;

    public void Start()
    {
        sequenceElementRandomizer = new Randomizer(letterElements);

        // Child 0 of each element holds the good images and child 1 the bad ones; the good list is
        // read once from the first element, and its randomizer lasts across rounds, which is what
        // finally ends the game.
        GameObject[] goodChildren = letterElements[0].children[0].GetComponent<SelbeRio.Visual.ObjectSequence>().children;
        goodElementChildRandomizer = new Randomizer(goodChildren);

        foreach (A_LetterElement letterElement in letterElements)
        {
            letterElement.OnElementClickEvent += LetterElement_OnElementClickEvent;
            letterElement.OnElementEnter += LetterElement_OnElementEnter;
            letterElement.OnElementExit += LetterElement_OnElementExit;
        }

        SelbeRio.Events.MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        LoadSet();
    }

    private void LetterElement_OnElementExit()
    {
        OnElementExit?.Invoke();
    }

    private void LetterElement_OnElementEnter(string elementName)
    {
        OnElementEnter?.Invoke(elementName);
    }

    private void LetterElement_OnElementClickEvent(A_LetterElement target)
    {
        // Every clicked element is hidden, good or bad; while it transitions or stays mostly
        // dissolved it rejects further clicks itself.
        target.Integrate();

        if (target.isGoodElement)
        {
            itemsFound++;
            OnShapeClick?.Invoke(true, target);

            // With goodToBe 2, the second good click starts the reload.
            if (itemsFound >= goodToBe)
            {
                A_LetterHeadManager.Instance.DoAnimation("bubugood");
                StartCoroutine(LodSetCoroutine());
            }
        }
        else
        {
            A_LetterHeadManager.Instance.DoAnimation("bububad");
            OnShapeClick?.Invoke(false, target);
        }
    }

    private IEnumerator LodSetCoroutine()
    {
        // Clearing the good flags here lets LoadSet mark a fresh set.
        ResetElements();

        while (!elementsAreReady())
        {
            yield return null;
        }

        // Checked only after all elements have finished hiding, so the end comes on a fully hidden
        // board.
        if (!goodElementChildRandomizer.randomRule.hasNumbersLeft())
        {
            OnGameEnd?.Invoke();
            yield break;
        }

        LoadSet();
    }

    private void LoadSet()
    {
        // The bad-image randomizer is rebuilt every round from the second element's bad child.
        GameObject[] badChildren = letterElements[1].children[1].GetComponent<SelbeRio.Visual.ObjectSequence>().children;
        Randomizer badElementChildRandomizer = new Randomizer(badChildren);

        // The integer Range excludes its upper bound, so this yields 1 or 2; it drops to 1 when
        // fewer than two element positions are left.
        goodToBe = UnityEngine.Random.Range(1, 3);
        if (sequenceElementRandomizer.randomRule.getNumbersLeft() < goodToBe)
        {
            goodToBe = 1;
        }

        for (int i = 0; i < goodToBe; i++)
        {
            if (!sequenceElementRandomizer.randomRule.hasNumbersLeft())
            {
                // Resetting when empty keeps getRandom supplied with element positions.
                sequenceElementRandomizer.randomRule.Reset();
            }

            letterElements[sequenceElementRandomizer.getRandom()].isGoodElement = true;
        }

        for (int i = 0; i < letterElements.Length; i++)
        {
            A_LetterElement element = letterElements[i];
            // Index 0 selects the good image group and 1 the bad one, then one image is picked
            // inside that group.
            element.setCurrentChildIndex(element.isGoodElement ? 0 : 1);
            SelbeRio.Visual.ObjectSequence sequence = element.CurrentChild.GetComponent<SelbeRio.Visual.ObjectSequence>();
            sequence.setCurrentChildIndex(element.isGoodElement ? goodElementChildRandomizer.getRandom() : badElementChildRandomizer.getRandom());
            // Desintegrate drives the value toward 0, revealing the element.
            element.Desintegrate();
        }

        OnLevelLoad?.Invoke();
    }

    private void ResetElements()
    {
        foreach (A_LetterElement element in letterElements)
        {
            element.isGoodElement = false;
            element.Integrate();
        }

        itemsFound = 0;
    }

    private bool elementsAreReady()
    {
        foreach (A_LetterElement element in letterElements)
        {
            if (element.InTransition)
            {
                return false;
            }
        }
        return true;
    }
}
