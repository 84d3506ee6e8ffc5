/*
 * Runs rounds of a matching game: a main sprite shows a random picture, one of the clickable
 * objects is given the same picture and the rest show others. Clicking the match disables all
 * objects and spawns a stars effect; when it ends, everything moves out and the manager either
 * raises OnGameDone after toAsk correct answers or waits for the objects to be ready and starts
 * the next round. ShapeClickEvent reports every click as good or bad to a listener.
 */
using UnityEngine;
using SelbeRio.Visual;
using SelbeRio.Events;
using System.Collections;
using SelbeRio.GameUtil;
using DG.Tweening;
using System;

public class ClickableObjectGameplayManager : MonoBehaviour {

    [Header("References")]
    [SerializeField] ParticleSystemCleaner starsFXEffect;
    [SerializeField] ClickableObjectSequence[] clickableObjects;
    [SerializeField] ObjectSequence mainSpriteObject;

    [Header("Settings")]
    [SerializeField] int toAsk;
    [SerializeField] [ReadOnly] int asked;

    /// <summary>
    /// Positions are given out in array order, so at most four clickable objects can be placed.
    /// </summary>
    readonly Vector3[] screenPositions = new Vector3[] {
        new Vector3(-4.8f,2.71f,0),
        new Vector3(4.8f,2.71f,0),
        new Vector3(-4.8f,-2.71f,0),
        new Vector3(4.8f,-2.71f,0),
    };

    public Action<bool> ShapeClickEvent;
    public Action OnGameDone;

    Randomizer mainImageRandomizer;

    public void Start() {

        if (clickableObjects.Length == 0) throw new Exception("Please asign array referebces! " + typeof(ClickableObjectSequence));
        if (!mainSpriteObject) throw new Exception("Please asign mainImage! " + typeof(ObjectSequence));

        foreach (ClickableObjectSequence image in clickableObjects) {
            image.eventClickSender += doImageCheck;
        }

        mainImageRandomizer = new Randomizer(mainSpriteObject.children, false);

        PutQuestion();
    }

    void doImageCheck(int index, ClickableObjectSequence targetImage) {

        // A click is correct when the clicked object's child index equals the main sprite's; a
        // wrong click only grays that object and leaves the others clickable.
        targetImage.CheckResult(mainSpriteObject.CurrentChildIndex == index);

        print(mainSpriteObject.CurrentChildIndex == index ? "Good answer!" : "Bad answer!");

        ShapeClickEvent?.Invoke(mainSpriteObject.CurrentChildIndex == index);

        if (mainSpriteObject.CurrentChildIndex == index) {

            foreach (ClickableObjectSequence _image in clickableObjects) {
                _image.CanClick = false;
            }

            // The next round waits on this effect: its done event triggers the move-out.
            Instantiate(starsFXEffect, targetImage.transform.position, transform.rotation).ParticleSystemDone += ImageAssimilation_ParticleSystemDone;
            asked++;
        }

    }

    private void ImageAssimilation_ParticleSystemDone(ParticleSystemEvent target) {
        foreach (ClickableObjectSequence _image in clickableObjects) {
            _image.MoveOut();
        }
        mainSpriteObject.transform.DOScale(0, .35f).SetEase(Ease.InExpo);
        StartCoroutine(HandleGameState());
    }

    IEnumerator HandleGameState() {

        if(asked >= toAsk) {

            foreach (ClickableObjectSequence image in clickableObjects) {
                image.CanClick = false;
            }

            print("GAME DONE!");
            OnGameDone?.Invoke();
            yield break;
        }

        yield return new WaitForEndOfFrame();

        // Ready is true only when every object has finished MoveOut.
        while (!Ready()) {
            yield return null;
        }

        yield return new WaitForEndOfFrame();

        PutQuestion();

    }

    void PutQuestion() {

        Randomizer clickableObjectRand = new Randomizer(clickableObjects, false);
        // Distractor indexes are drawn from the first object's children, so all objects need the
        // same child layout.
        Randomizer childrenRandomizer = new Randomizer(clickableObjects[0].children, false);

        int targetID = clickableObjectRand.getRandom(false);

        mainSpriteObject.setCurrentChildIndex(mainImageRandomizer.getRandom(false));
        mainSpriteObject.transform.DOScale(1, .35f).SetEase(Ease.OutExpo);

        // Blocking the main picture's index keeps distractors from showing the answer; for
        // example, if it is 2, only the target gets child 2.
        childrenRandomizer.randomRule.addBlock(mainImageRandomizer.randomRule.getLastBlock());

        ClickableObjectSequence target = clickableObjects[targetID];

        target.setCurrentChildIndex(mainImageRandomizer.randomRule.getLastBlock());

        int currentScreenIndex = 0;

        foreach (ClickableObjectSequence image in clickableObjects) {
            image.MoveIn(screenPositions[currentScreenIndex]);
            if (image != target) image.setCurrentChildIndex(childrenRandomizer.getRandom(false));
            currentScreenIndex++;
        }

    }

    bool Ready() {

        foreach (ClickableObjectSequence _image in clickableObjects) {
            if (!_image.ready) return false;
        }

        return true;

    }

}
