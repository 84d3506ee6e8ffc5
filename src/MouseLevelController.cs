/*
 * Walks the camera through a row of mouse levels and handles their sounds and lives. Each step
 * clears sounds, plays the move clip and advances levelIndex, calling die(1) past the last level;
 * otherwise it activates the level, tweens the camera there, deactivates the previous level,
 * registers the question clip, waits for the move clip to stop, then enables clicks and plays the
 * question. Wrong clicks play a random bad clip and cost a life, with die(0) at zero; right clicks
 * clear sounds and play the good clip, and the level's OnLevelDone starts the next step.
 */
using DG.Tweening;
using SelbeRio.GameUtil;
using SelbeRio.Sound;

using SelbeRio.Events;
using SelbeRio.Interface;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MouseLevelController : MainGameScript
{
    [SerializeField]
    private Transform _cam;
    [SerializeField]
    public MouseLevel[] mouseLevels;
    [SerializeField]
    private int levelIndex;

    [Header("References")]
    public LifeHUD lifeHud;
    public GameObject relistenButton;
    public AudioClip[] badClips;
    public AudioClip goodClip;
    public AudioClip elementBadClip;
    public AudioClip _mouseClip;
    private SoundManager _sManager;
    private SoundClip elemntMouseSoundclip;
    private SoundClip askedSoundClip;
    private SoundClip goodSoundClip;

    [Header("Settings")]
    [SerializeField]
    private float moveDuration = 0.5f;
    [SerializeField]
    private DG.Tweening.Ease moveType = DG.Tweening.Ease.InExpo;

    private List<SoundClip> badSoundclips;

    public void Start()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();
        elemntMouseSoundclip = _sManager.addSound(_mouseClip, "SFX");
        badSoundclips = _sManager.addSounds(badClips, "SFX");
        goodSoundClip = _sManager.addSound(goodClip, "SFX");
        foreach (MouseLevel _level in mouseLevels)
        {
            _level.OnLevelDone += LevelDone;
            _level.OnElementClick += ElementClick;
        }

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        StartCoroutine(executeMoveAsync(levelIndex));
    }

    private void DoRelisten(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK)
        {
            // askedSoundClip is null between a right answer and the next question, so relistening
            // then does nothing.
            if (_sManager != null && askedSoundClip != null && !_sManager.IsPlaying(askedSoundClip))
            {
                _sManager.Play(askedSoundClip);
            }
        }
    }

    private void ElementClick(bool good)
    {
        if (!good)
        {
            // badSoundclips was built from the same badClips array, so the drawn index matches.
            Randomizer _randomizer = new Randomizer(badClips);
            int badIndex = _randomizer.getRandom();
            badSoundclips[badIndex].Play();

            if (lifeHud.decreaseLifes() <= 0)
            {
                Debug.Log("End game bad!");
                die(0);
            }
        }
        else
        {
            // Clearing the question clip makes relisten inert until the next level asks.
            _sManager.CleanUp();
            askedSoundClip = null;
            goodSoundClip.Play();
        }
    }

    private void LevelDone()
    {
        StartCoroutine(executeMoveAsync(levelIndex));
    }

    /// <summary>
    /// Moves the camera to the next level and asks its question.
    /// </summary>
    private IEnumerator executeMoveAsync(int level)
    {
        _sManager.CleanUp();
        _sManager.Play(elemntMouseSoundclip);

        // Incremented before use, so the serialized levelIndex is one less than the first level
        // shown: starting at -1 shows level 0 first.
        levelIndex++;

        if (levelIndex >= mouseLevels.Length)
        {
            die(1);
            yield break;
        }

        MouseLevel _level = mouseLevels[levelIndex];
        _level.gameObject.SetActive(true);
        Vector3 _movePosition = _level.transform.position;

        // The camera's x and y follow the level while z stays at -10.
        DG.Tweening.Tween moveTween = _cam.DOMove(new Vector3(_movePosition.x, _movePosition.y, -10), moveDuration).SetEase(moveType);

        // Only the first level, index 0, does not wait for the camera to arrive.
        if (levelIndex > 0)
            yield return moveTween.WaitForCompletion();

        if (levelIndex - 1 >= 0)
        {
            mouseLevels[levelIndex - 1].gameObject.SetActive(false);
        }

        _level.SetRandomQuestion();
        askedSoundClip = _sManager.addSound(_level.askedClip, "VOICE");
        // The question waits until the move clip has finished playing.
        while (_sManager.IsPlaying(elemntMouseSoundclip))
        {
            yield return new WaitForEndOfFrame();
        }

        _level.EnableEvents(true);
        askedSoundClip.Play();
    }
}
