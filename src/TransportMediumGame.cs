/*
 * Runs a listening quiz about vehicles. Each round spawns a vehicle bubble, plays its name as a
 * voice clip and waits for the player to click the matching arrow or medium icon. A correct click
 * sends the vehicle to that category's target, and its FinalMoveDone event starts the next round.
 * A wrong click costs a life once per icon per round. After toAsk rounds the game ends with
 * die(1), and running out of lives ends it with die(0).
 */
using System.Collections.Generic;
using UnityEngine;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using SelbeRio.Events;
using SelbeRio.Sound;
using DG.Tweening;

public class TransportMediumGame : SelbeRio.Interface.MainGameScript {
    public int toAsk = 9;

    public LifeHUD lifeHud;
    public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public AudioClip[] clips;

    public Transform mediumHolder;
    public Transform arrowHolder;

    public GameObject relistenButton;
    public GameObject[] arrows;
    public GameObject[] mediums;

    public Transform[] vehicleMidTargets;

    public Transform QuestionSpawnPoint;
    public Transform QuestionTargetPoint;

    public VehicleBubble vehiclePrefab;

    public ObjectSequence bubuHead;

    [ReadOnly]
    public int asked = 0;

    VehicleBubble currentVehicle;
    SelbeRio.GameUtil.Randomizer vehicleRandom;
    bool canClick = false;
    SoundClip goodFXSoundClip;
    SoundClip badFXSoundClip;
    [ReadOnly]
    public int[] answeredCount = new int[3];
    int lastCategory = -1;

    List<GameObject> clickedShapes;

    string currentPlayingSoundName = string.Empty;

    void Start() {
        SoundManager.reset();
        goodFXSoundClip = SoundManager.getInstance().addSound(goodFXClip, "SFX");
        badFXSoundClip = SoundManager.getInstance().addSound(badFXClip, "SFX");
        SoundManager.getInstance().addSounds(clips, "VOICE");
        // The sounds must be registered before AskQuestion, which plays the first voice clip by
        // name.
        vehicleRandom = new Randomizer(vehiclePrefab.vehicles.children, false);
        AskQuestion();

        // arrows and mediums are paired by index, so index i means the same category in both
        // arrays, and mediums needs at least arrows.Length entries.
        for (int i = 0; i < arrows.Length; i++) {
            arrows[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += AnswerClicked;
            mediums[i].GetOrAddComponent<MouseEventSystem>().MouseEvent += AnswerClicked;
        }

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += OnRelistenClick;
    }

    private void OnRelistenClick(GameObject target, MouseEventType type) {
        if(type == MouseEventType.CLICK) {
            // The clip is replayed only while answers are allowed and the clip is not already
            // playing.
            if(canClick && !(SoundManager.getInstance().IsPlaying(SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(currentPlayingSoundName))))
            SoundManager.getInstance().Play(SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(currentPlayingSoundName));
        }
    }

    private void AnswerClicked(GameObject target, MouseEventType type) {

        if (type == MouseEventType.CLICK && canClick) {
            // The clicked icon's parent decides which array to search; the found index is then
            // compared with the vehicle's category index.
            GameObject[] choices = (target.transform.parent == arrowHolder) ? arrows : mediums;
            int answerIndex = System.Array.IndexOf(choices, target);
            if (answerIndex == currentVehicle.CurrentVehicleTypeIndex) {
                goodFXSoundClip.Play();
                Debug.Log("good click");
                // The count is read before the increment, so the first vehicle of a category is
                // passed 0.
                currentVehicle.MoveToFinalPosition(vehicleMidTargets[answerIndex].position, answeredCount[answerIndex]);
                answeredCount[answerIndex]++;
                bubuHead.setCurrentChildIndex(1);
                // Clicks stay off until the next round's vehicle has arrived.
                canClick = false;
            } else {
                // Clicking the same wrong icon again costs no extra life this round.
                if (clickedShapes.Contains(target)) {
                    return;
                }
                clickedShapes.Add(target);
                //Action bad
                bubuHead.setCurrentChildIndex(2);
                Debug.Log("bad click");
                // The bad sound is skipped when the last life is lost.
                if(lifeHud.decreaseLifes() <= 0) {
                    Debug.Log("END BAD!");
                    die(0);
                    return;
                }
                badFXSoundClip.Play();
            }
        }
    }

    void AskQuestion() {

        // asked counts the rounds already started, so with toAsk 9 the tenth call ends the game
        // with a win.
        if (asked >= toAsk) {
            die(1);
            return;
        }

        canClick = false;

        currentVehicle = Instantiate(vehiclePrefab, QuestionSpawnPoint.position, Quaternion.identity);
        currentVehicle.FinalMoveDone += vehicleFinalMoveDone;
        bool ok = false;

        // A pick with the same category as the previous round is rejected, unless two categories
        // are already full, in which case repeats are allowed. A pick is accepted only when its
        // category has fewer than 3 correct answers. A rejected repeat also removes the last block
        // from the randomizer's rule.
        while (!(ok)) {
            currentVehicle.vehicles.setCurrentChildIndex(vehicleRandom.getRandom(false));
            if (currentVehicle.CurrentVehicleTypeIndex != lastCategory || !(canCheckCategory())) {
				ok = answeredCount[currentVehicle.CurrentVehicleTypeIndex] < 3;
			} else {
				vehicleRandom.randomRule.removeBlock(vehicleRandom.randomRule.getLastBlock());
			}
        }
		lastCategory = currentVehicle.CurrentVehicleTypeIndex;


        // canClick becomes true only once the vehicle finishes its one-second bounce into place.
        currentVehicle.transform.DOMove(QuestionTargetPoint.position, 1).SetEase(Ease.OutBounce).OnComplete(() => canClick = true);
        asked++;
        bubuHead.setCurrentChildIndex(0);
        Debug.Log(currentVehicle.vehicles.CurrentChild.GetComponent<Vehicle>().vehicleName);
        currentPlayingSoundName = currentVehicle.vehicles.CurrentChild.GetComponent<Vehicle>().vehicleName;

        SoundManager.getInstance().Play(SoundManager.getInstance().getLayerByName("VOICE").getSoundByName(currentPlayingSoundName));

        // The list of wrong clicks is reset for each round.
        clickedShapes = new List<GameObject>();
    }

    /// <summary>
    /// True while fewer than two categories have 3 correct answers; for example, counts {3, 3, 1}
    /// give false, so the same category may repeat.
    /// </summary>
    private bool canCheckCategory() {
        int completed = 0;
        for (int i = 0; i < answeredCount.Length; i++) {
            if (answeredCount[i] >= 3) {
                completed++;
            }
        }

        return completed < 2;
	}

    private void vehicleFinalMoveDone() {
        this.AskQuestion();
    }
}
