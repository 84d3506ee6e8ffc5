/*
 * Runs the letter-choosing game's sound and scoring on top of the letter sequence. Start registers
 * the good and bad click clips and one clip per element image, then subscribes to the sequence's
 * events. Hovering an element plays the clip whose Name equals the hovered image's name, and
 * leaving stops all sounds. A bad click plays the bad clip and costs a life, calling die(0) when
 * none remain; a good click plays the good clip and spawns the star effect. The sequence's end
 * calls die(1).
 */
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Interface;
using System.Linq;
using UnityEngine;

public class A_LetterChoose : MainGameScript
{
    public ParticleSystemCleaner bigStarFX;
    public SelbeRio.GameUtil.LifeHUD lifeHud;

    [SerializeField] private A_LetterSequence letterSequence;

    public AudioClip[] clips;
    public AudioClip elementGoodClickClip;
    public AudioClip elementBadClickClip;
    private SoundManager _sManager;
    private SoundClip elementGoodSoundclip;
    private SoundClip elementBadSoundclip;
    private System.Collections.Generic.List<SoundClip> soundCLips;

    private void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        elementGoodSoundclip = _sManager.addSound(this.elementGoodClickClip, "SFX");
        elementBadSoundclip = _sManager.addSound(this.elementBadClickClip, "SFX");
        this.soundCLips = _sManager.addSounds(clips);

        letterSequence.OnGameEnd += LetterSequence_OnGameEnd;
        letterSequence.OnShapeClick += GoodElementSelected;
        letterSequence.OnElementEnter += OnElementMouseEnter;
        letterSequence.OnElementExit += OnElementMouseExit;
    }

    private void OnElementMouseEnter(string songName)
    {
        // FirstOrDefault yields null when no clip Name matches, so each hoverable image name needs
        // a clip of the same name in clips.
        this.soundCLips.Where(song => song.Name.Equals(songName)).FirstOrDefault().Play();
    }

    private void OnElementMouseExit()
    {
        this._sManager.StopAll();
    }

    private void GoodElementSelected(bool matchDone, A_LetterElement target)
    {
        // Once gameIsDead is set, clicks play no sound and cost no life.
        if (gameIsDead)
        {
            return;
        }

        _sManager.Play(matchDone ? elementGoodSoundclip : elementBadSoundclip);

        if (!matchDone)
        {
            // The game ends when the returned life count is zero or below.
            if (lifeHud.decreaseLifes() <= 0)
            {
                Debug.Log("END GAME BAD!");
                die(0);
            }
        }
        else
        {
            Instantiate(bigStarFX, target.transform.position, Quaternion.identity);
        }
    }

    private void LetterSequence_OnGameEnd()
    {
        die(1);
    }
}
