/*
 * Runs a syllable counting game. Each round, Spawn slides in a board whose child is chosen in two
 * steps: first a group by boardObjectRandomizer, then an index inside that group. It also plays
 * the voice clip named after that child. Board Ready enables clicks, and a clicked snowman plays a
 * jump sound and animates. Its OnActionComplete judges the answer by the snowman's position in
 * snowmans. A right answer plays a particle effect that sends the board back, and the board's
 * OnDone calls Spawn again. A wrong answer greys out that snowman and costs a life.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SelbeRio.Visual;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Interface;

public class SyllableSnowmanCountGame : MainGameScript
{
    public int groupsCount = 2;
    public LifeHUD lifeHud;

    public AudioClip[] clips;
    public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public AudioClip jumpFXClip;
    public ParticleSystemCleaner starsFX;
    public GameObject relistenButton;

    public Snowman[] snowmans;

    public ObjectBoardController boardPrefab;
    public int toAsk;
    [ReadOnly]
    public int asked;

    public List<GroupDefinition> groups;
    Randomizer[] groupRandomizers = null;
    Randomizer boardObjectRandomizer;

    ObjectBoardController board;
    bool canClick = false;

    string playingSongName = string.Empty;

    SoundManager sManager;

    SoundClip goodFXSoundclip;
    SoundClip badFXSounclip;
    SoundClip jumpFXSoundclip;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        goodFXSoundclip = sManager.addSound(goodFXClip, "SFX");
        badFXSounclip = sManager.addSound(badFXClip, "SFX");
        jumpFXSoundclip = sManager.addSound(jumpFXClip, "SFX");
        sManager.addSounds(clips, "VOICE");

        // With the default groupsCount of 2 the bounds are 0 and 1. Each result indexes
        // groupRandomizers, so groups needs at least groupsCount entries.
        boardObjectRandomizer = new Randomizer(0, groupsCount - 1);
        groupRandomizers = new Randomizer[groups.Count];
        for (int i = 0; i < groupRandomizers.Length; ++i)
        {
            int fIndex, sIndex;
            // Only the first two entries of a group are used, as the bounds of its child-index
            // randomizer. A group with fewer than two entries throws IndexOutOfRangeException.
            int[] indexes = groups[i].group;
            fIndex = indexes[0];
            sIndex = indexes[1];

            groupRandomizers[i] = new Randomizer(fIndex, sIndex);
        }

        foreach (Snowman snowman in snowmans)
        {
            snowman.gameObject.AddComponent<SnowmanMouseEventSystem>().MouseEvent += OnSnowmanClick;
            snowman.OnActionComplete += Snowman_OnActionComplete;
        }

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += OnRelistenClick;
        Spawn();
    }

    #region Events functions

    private void OnRelistenClick(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.MOUSE_DOWN)
        {
            if (!canClick)
                return;
            // Replays the current board's clip only when it is not already playing, so repeated
            // clicks don't stack.
            if (!sManager.IsPlaying(sManager.getLayerByName("VOICE").getSoundByName(playingSongName)))
                sManager.Play(sManager.getLayerByName("VOICE").getSoundByName(playingSongName));
        }
    }

    private void Snowman_OnActionComplete(Snowman target)
    {
        // A jump can finish after die has run, and its result is then ignored.
        if (gameIsDead)
            return;

        // The snowman's index in snowmans is compared with getLastBlock of the randomizer that
        // picked this board's group.
        if (Array.IndexOf(snowmans, target) == boardObjectRandomizer.randomRule.getLastBlock())
        {
            // STARS FX
            goodFXSoundclip.Play();
            // Locks clicks until the next board raises Ready. The answer is counted here, before
            // Spawn checks asked against toAsk.
            canClick = false;
            asked++;
            Instantiate(starsFX, Vector3.zero, Quaternion.identity).ParticleSystemDone += SyllableSnowmanCountGame_ParticleSystemDone;
        }
        else
        {
            // The snowman stays disabled and greyed until the next Spawn removes the grayscale
            // component and resets interactable.
            target.interactable = false;
            target.gameObject.AddComponent<_2dxFX_GrayScale>();
            //FX
            if (lifeHud != null)
            {
                if (lifeHud.decreaseLifes() <= 0)
                {
                    // End Game, -> BAD
                    Debug.Log("END GAME BAD!");
                    die(0);
                }
            }
            badFXSounclip.Play();
        }
    }

    private void SyllableSnowmanCountGame_ParticleSystemDone(ParticleSystemEvent target)
    {
        board.DoBackward();
    }

    private void OnSnowmanClick(Snowman target, MouseEventType type)
    {
        if(type == MouseEventType.MOUSE_DOWN)
        {
            if (!canClick)
                return;

            if (target.inTransition || !target.interactable)
                return;

            jumpFXSoundclip.Play();
            target.Activate();
        }
    }
    #endregion

    private void Spawn()
    {
        // This runs after the previous board has left, so with toAsk 3 the game ends as the third
        // answered board slides out.
        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die(1);
            return;
        }
        if (!boardObjectRandomizer.randomRule.hasNumbersLeft())
        {
            boardObjectRandomizer.randomRule.Reset();
        }

        board = Instantiate(boardPrefab);
        // Subscribing Spawn to OnDone closes the round loop.
        board.OnDone += Spawn;
        board.Ready += Board_Ready;
        board.setCurrentChildIndex(
            groupRandomizers[boardObjectRandomizer.getRandom()]
            .getRandom());

        // resetting
        foreach (Snowman snowman in snowmans)
        {
            snowman.interactable = true;
            if (snowman.GetComponent<_2dxFX_GrayScale>())
            {
                Destroy(snowman.GetComponent<_2dxFX_GrayScale>());
            }
        }

        // The child's GameObject name is the key into the VOICE layer, so each clip must share its
        // board child's name.
        playingSongName = board.CurrentChild.name;

        sManager.Play(sManager.getLayerByName("VOICE").getSoundByName(playingSongName));
    }

    private void Board_Ready()
    {
        canClick = true;
    }
};
