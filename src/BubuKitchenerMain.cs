/*
 * Connects the kitchen level generator to sound and life tracking. Awake registers the effect and
 * voice clips with the SoundManager and subscribes to the generator's events. When the generator
 * asks for a set, LaunchSound plays the matching voice clip, keeps it for the relisten button and
 * shows a kid figure; MatchDone drops the kept clip so relistening stops. A good product click
 * plays the good sound; a bad click plays the bad sound and costs a life, and the game ends as a
 * loss when no lives remain. The generator's finish event ends the game as a win.
 */
using System.Collections.Generic;
using SelbeRio.Interface;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using UnityEngine;

/// <summary>
/// A concrete, non-generic subclass of the generic base, marked serializable so that it can be used
/// as the element type of the clips field.
/// </summary>
[System.Serializable]
public class MultidimensionalAudioClipArray : MultiDimensionalArray<AudioClip>
{
    public MultidimensionalAudioClipArray(int size) : base(size) { }
}


public class BubuKitchenerMain : MainGameScript
{
    [Header("References")]
    [SerializeField] BubuKitchener_LevelGenerator bk__levelGenerator;
    public ObjectSequence kids;
    public GameObject relistenButton;
    /// <summary>
    /// Entry 0 holds the pizza voice clips and entry 1 the pancake voice clips, so Awake needs at
    /// least two entries. LaunchSound indexes them by set.
    /// </summary>
    public MultidimensionalAudioClipArray[] clips;
    public LifeHUD lifeHud;
    public AudioClip elementBadClip;
    public AudioClip elementGoodClip;

    SoundManager _sManager;
    SoundClip elementGoodSoundclip;
    SoundClip elementBadSoundclip;
    
    List<SoundClip> pizzaSoundclips;
    List<SoundClip> pancakeSoundclips;

    SoundClip toListenSoundclip = null;
    

    void Awake()
    {
        SoundManager.reset();
        _sManager = SoundManager.getInstance();

        elementBadSoundclip = _sManager.addSound(elementBadClip, "SFX");
        elementGoodSoundclip = _sManager.addSound(elementGoodClip, "SFX");
        
        pizzaSoundclips = _sManager.addSounds(clips[0].elements, "VOICE");
        pancakeSoundclips = _sManager.addSounds(clips[1].elements, "VOICE");

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;
        
        bk__levelGenerator.OnFinish += OnGameFinish;

        bk__levelGenerator.MatchDone += OnMatchDone;
        
        bk__levelGenerator.OnProductClickEvent += OnProductClick;
        bk__levelGenerator.OnAsk += LaunchSound;
    }

    private void OnMatchDone()
    {
        toListenSoundclip = null;
    }

    void DoRelisten(GameObject target, MouseEventType type)
    {
        if (type != MouseEventType.MouseDown)
        {
            return;
        }
        
        if (toListenSoundclip == null)
        {
            return;
        }
        
        if (!_sManager.IsPlaying(toListenSoundclip))
        {
            _sManager.Play(toListenSoundclip);
        }
    }

    void LaunchSound(int typeIndex, int setIndex)
    {
        _sManager.CleanUp();
        // A typeIndex of 0 selects the pizza list and any other value selects the pancake list.
        // setIndex must be within that list. The chosen clip is registered again as a new sound,
        // and that new sound becomes the one DoRelisten replays.
        var clip = typeIndex == 0 ? pizzaSoundclips[setIndex].Clip : pancakeSoundclips[setIndex].Clip;
        toListenSoundclip = _sManager.addSound(clip, "VOICE");
        toListenSoundclip.Play();

        // A clip name starting with "SB" selects child 0 of kids; every other name selects child
        // 1. A random variant inside the chosen child is then shown.
        if (toListenSoundclip.Clip.name.StartsWith("SB"))
        {
            kids.setCurrentChildIndex(0); //boy
            kids.CurrentChild.GetComponent<ObjectSequence>().setRandomCurrentChildIndex();
        }
        else
        {
            kids.setCurrentChildIndex(1); //girl
            kids.CurrentChild.GetComponent<ObjectSequence>().setRandomCurrentChildIndex();
        }
    }

    void OnProductClick(bool good)
    {
        if (gameIsDead)
        {
            return;
        }
        
        _sManager.Play(good ? elementGoodSoundclip : elementBadSoundclip);
        // Because of short-circuiting, decreaseLifes runs only on bad clicks. The game is lost
        // when its returned count reaches zero or below.
        if (!good && lifeHud.decreaseLifes() <= 0)
        {
            Debug.Log("END GAME BAD!");
            die((int)ResultType.LOOSE);
        }
    }

    void OnGameFinish()
    {
        die((int)ResultType.WIN);
    }
}
