/*
 * Connects the clickable-object gameplay to sound and lives: every click plays a good or bad
 * effect, wrong clicks cost a life and end the game with die(0) at zero, and game completion ends
 * it with die(1) once the tracked effects stop.
 */
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Interface;
using System.Collections;
using UnityEngine;

using static SelbeRio.Sound.SoundManager;

public class ClickableObjectsGameController : MainGameScript {

    public ClickableObjectGameplayManager clickableManager;

    [SerializeField] LifeHUD lifeHud;

    public AudioClip _elementApearClip;
    public AudioClip _elementGoodClickClip;
    public AudioClip _elementBadClickClip;
    public AudioClip _elementPickupClip;

    SoundManager _sManager;
    SoundClip elementApearSoundclip;
    SoundClip elementGoodSoundclip;
    SoundClip elementPickupSoundclip;
    SoundClip elementBadSoudClip;

    void Start() {

        SoundManager.reset();
        _sManager = SoundManager.getInstance();

        elementApearSoundclip = _sManager.addSound(_elementApearClip, "SFX");
        elementGoodSoundclip = _sManager.addSound(_elementGoodClickClip, "SFX");
        elementPickupSoundclip = _sManager.addSound(_elementPickupClip, "SFX");
        elementBadSoudClip = _sManager.addSound(_elementBadClickClip, "SFX");

        clickableManager.ShapeClickEvent += ShapeClicked;
        clickableManager.OnGameDone += Die;

    }

    void ShapeClicked(bool goodClick) {

        _sManager.Play(goodClick ? elementGoodSoundclip : elementBadSoudClip);

        // A good click never changes lives; die(0) fires when the remaining count returned is zero
        // or below.
        if (!goodClick && lifeHud.decreaseLifes() <= 0) {
            Debug.Log("END GAME BAD!");
            die(0);
            return;
        }

    }

    void Die() {
        StartCoroutine(waitForSoundCompletion());
    }

    IEnumerator waitForSoundCompletion() {
        // Polled each frame so the last success sound finishes before the winning exit; the
        // bad-click clip is not checked.
        while (isAnySoundPlaying()) {
            yield return new WaitForEndOfFrame();
        }
        die(1);
    }

    bool isAnySoundPlaying() {
        return _sManager.IsPlaying(elementPickupSoundclip) || _sManager.IsPlaying(elementGoodSoundclip) || _sManager.IsPlaying(elementApearSoundclip);
    }

}
