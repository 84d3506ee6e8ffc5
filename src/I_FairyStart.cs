/*
 * Starts the fairy path game: it hooks sound and life handling to every connection point in the
 * scene, flies the fairy to a first point and activates it. Wrong arrows cost a life and end with
 * die(0) at zero; reaching the finishing point plays the good sound and calls die(1) after the
 * clip length.
 */
using SelbeRio.Interface;
using System.Collections;
using UnityEngine;
using SelbeRio.Sound;
using SelbeRio.GameUtil;

using static SelbeRio.Sound.SoundManager;
using DG.Tweening;

public class I_FairyStart : MainGameScript {

    [Header("References")]
    public I_Fairy _fairy;
    public I_ConnectionPoint[] _firstConnectionPoints;
    public I_ConnectionPoint[] _allConnectionPoints;
    public LifeHUD lifeHud;
    public AudioClip goodFXClip;
    public AudioClip badFXClip;

    [Header("Settings")]
    public bool testMode;
    public int pointIndex;

    private SoundManager sManager;

    SoundClip goodFXSoundclip;
    SoundClip badFXSoundclip;

    void Start() {

        SoundManager.reset();
        sManager = getInstance();

        goodFXSoundclip = sManager.addSound(goodFXClip, "SFX");
        badFXSoundclip = sManager.addSound(badFXClip, "SFX");

        // The inspector array is replaced by every connection point found in the scene.
        _allConnectionPoints = FindObjectsOfType<I_ConnectionPoint>();

        foreach (I_ConnectionPoint i in _allConnectionPoints) {
            i.OnArrowClickEvent += PlaySoundOnArrowClick;
            i.OnFairyReachedEvent += PlaySoundOnFairyReachedPoint;
        }

        // Outside test mode this picks entry 0 or 1 with equal odds, so at least two first points
        // are needed.
        I_ConnectionPoint target = testMode ? _firstConnectionPoints[pointIndex] : Random.value >= .5f ? _firstConnectionPoints[0] : _firstConnectionPoints[1];

        _fairy.transform.DOMove(target.transform.position, .5f).SetEase(Ease.OutExpo).OnComplete(() => {
            target.ActivatePoint();
        });
    }

    private void PlaySoundOnFairyReachedPoint(bool finish) {

        if (finish) {
            sManager.CleanUp();
            sManager.Play(goodFXSoundclip);
            StartCoroutine(SoundDone(goodFXSoundclip.Clip.length));
        }
    }

    IEnumerator SoundDone(float delay) {
        yield return new WaitForSeconds(delay);
        die(1);
    }

    private void PlaySoundOnArrowClick(bool goodArrow) {
        sManager.CleanUp();
        sManager.Play(goodArrow ? goodFXSoundclip : badFXSoundclip);

        // Without a lifeHud, wrong arrows only play the bad sound.
        if (!goodArrow && lifeHud != null) {
            if (lifeHud.decreaseLifes() <= 0) {
                Debug.Log("END GAME BAD!");
                die(0);
            }
        }

    }


}
