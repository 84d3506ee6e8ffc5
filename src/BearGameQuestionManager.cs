/*
 * Runs a listening quiz: each round picks a random set, plays its spoken prompt and lets the
 * player click the matching shape once the bear is idle and the prompt has finished. Wrong clicks
 * cost a life and end the game with die(0) at zero lives; completing toAsk sets ends it with
 * die(1). Rounds chain through the set's OnSetComplete event, which starts the next PutQuestion.
 */
using SelbeRio.Interface;
using SelbeRio.GameUtil;
using System.Collections;
using UnityEngine;
using SelbeRio.Events;
using static SelbeRio.Sound.SoundManager;
using SelbeRio.Visual;
using System.Collections.Generic;
using SelbeRio.Sound;

public class BearGameQuestionManager : MainGameScript {

    [Header("References")]
    public GameObject relisteButton;
    public LifeHUD lifeHud;
    public AudioClip _elementGoodClickClip;
    public AudioClip _elementBadClickClip;

    [SerializeField] ObjectSequence setsSequences;

    [Header("Settings")]
    [SerializeField] int toAsk;
    [SerializeField] [ReadOnly] int asked;

    SetDefinition setDefinition;

    Randomizer setRandomizer;

    SoundManager _sManager;

    SoundClip elementGoodClickSoundClip;
    SoundClip elementBadClickSoundclip;
    List<SoundClip> soundClips;

    public IEnumerator Start() {

        SoundManager.reset();
        _sManager = getInstance();

        elementGoodClickSoundClip = _sManager.addSound(_elementGoodClickClip, "SFX");
        elementBadClickSoundclip = _sManager.addSound(_elementBadClickClip, "SFX");

        relisteButton.AddComponent<MouseEventSystem>().MouseEvent += OnRelistenButtonClick;
        setRandomizer = new Randomizer(setsSequences.children, false);

        StartCoroutine(PutQuestion());

        yield return new WaitForEndOfFrame();
        // PutQuestion may already have started the prompt; the IsPlaying check in
        // OnRelistenButtonClick keeps this second call from replaying it.
        OnRelistenButtonClick(null, MouseEventType.CLICK);

    }

    void OnRelistenButtonClick(GameObject target, MouseEventType type) {
        // The button replays only the prompt for the current place and ignores clicks while that
        // clip is still playing.
        if (type == MouseEventType.CLICK && !_sManager.IsPlaying(soundClips[setDefinition.currentAskedPlace]))
            _sManager.Play(soundClips[setDefinition.currentAskedPlace]);
    }

    IEnumerator PutQuestion() {

        print("asking");

        setsSequences.setCurrentChildIndex(setRandomizer.getRandom(false));

        setDefinition = setsSequences.GetCurrentSavedComponent<SetDefinition>();

        setDefinition.Execute();
        setDefinition.OnSetComplete += SetCompleted;
        setDefinition.OnShapeClick += ShapeClickEvent;
        setDefinition.canClick = false;

        setDefinition.OnAsk += LaunchSound;

        // Clips are registered fresh for each set, so indexes from currentAskedPlace and OnAsk
        // refer to this set's setSounds list.
        soundClips = _sManager.addSounds(setDefinition.setSounds);

        // Clicks stay disabled until the bear has finished a previous move and reset.
        while (Bear.Instance.bearState == Bear.BearState.MOVING || Bear.Instance.bearState == Bear.BearState.RESSETING)
            yield return new WaitForEndOfFrame();

        OnRelistenButtonClick(null, MouseEventType.CLICK);

        // Waits for the clip at the good-place randomizer's last block to stop before allowing
        // clicks.
        while (_sManager.IsPlaying(soundClips[setDefinition.GoodPlaceRandomizer.randomRule.getLastBlock()])) {
            yield return new WaitForEndOfFrame();
        }

        setDefinition.canClick = true;

    }

    void LaunchSound(int index) {
        print("play");
        _sManager.Play(soundClips[index]);
    }

    void ShapeClickEvent(bool goodShape) {
        _sManager.Play(goodShape ? elementGoodClickSoundClip : elementBadClickSoundclip);

        if(!goodShape && lifeHud.decreaseLifes() <= 0) {
            Debug.Log("END GAME BAD!");
            die(0);
            return;
        }

    }

    void SetCompleted() {

        asked++;
        // With toAsk 3, the third completed set ends the game instead of asking again.
        if(asked >= toAsk) {
            print("END GAME GOOD!");
            die(1);
            return;
        }

        StartCoroutine(PutQuestion());

    }

}
