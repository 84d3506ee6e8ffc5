/*
 * Handles sound and lives for the letter game. Awake resets the SoundManager, registers the click,
 * good and bad effects, and subscribes to crate, spawner and relisten-button events. Each spawn
 * loads and plays the voice clip named after the spawned letter, and the relisten button replays
 * it. A bad result costs a life. The game ends with die(0) at zero lives, or with die(1) when the
 * crates report the game done.
 */
using UnityEngine;
using SelbeRio.Interface;
using SelbeRio.Events;
using System.Linq;
using SelbeRio.GameUtil;
using SelbeRio.Sound;

public class S_LetterMain : MainGameScript
{

    public UnityEngine.GameObject relistenButton;
    private SoundManager sManager;
    private SoundClip crateGoodFXSoundclip;
    private SoundClip crateBadFXSoundclip;
    private SoundClip crateClickFXSoundclip;
    public S_CrateController crateController;
    public S_ElementSpawner spawner;
    public AudioClip[] elementsClips;
    public LifeHUD lifeHud;

    public AudioClip crateClickFXClip;
    public AudioClip crateGoodFXClip;
    public AudioClip crateBadFXClip;

    private SoundClip toListenSoundclip;

    // Use this for initialization
    public void Awake()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        crateGoodFXSoundclip = sManager.addSound(crateGoodFXClip, "SFX");
        crateBadFXSoundclip = sManager.addSound(crateBadFXClip, "SFX");
        crateClickFXSoundclip = sManager.addSound(crateClickFXClip, "SFX");
        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        sManager.CleanUp();

        crateController.OnCrateClickEvent += CrateClick;
        crateController.OnTargetPathComplete += PlayOneShoot;
        crateController.OnGameDone += GameDone;
        spawner.OnSpawn += Spawner_OnSpawn;
    }

    void DoRelisten(UnityEngine.GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && toListenSoundclip != null)
        {
            sManager.CleanUp();
            // Clicking again while the voice is playing does nothing.
            if (!sManager.IsPlaying(toListenSoundclip))
                sManager.Play(toListenSoundclip);
        }
    }

    void Spawner_OnSpawn(string name)
    {
        sManager.CleanUp();
        // FirstOrDefault gives null when no clip in elementsClips has the spawned name.
        toListenSoundclip = sManager.addSound(elementsClips.Where(song => song.name.Equals(name)).FirstOrDefault(), "VOICE");
        if (toListenSoundclip == null)
        {
            Debug.LogError("Sound with name " + name + " not found!");
            return;
        }
        toListenSoundclip.Play();
    }

    void GameDone()
    {
        spawner.enabled = false;
        sManager.StopAll();
        die(1);
    }

    void CrateClick()
    {
        sManager.CleanUp();
        sManager.Play(crateClickFXSoundclip);
    }

    public void PlayOneShoot(bool good)
    {
        // Results that arrive after die has run are ignored, so no sound or life loss follows the
        // end of the game.
        if (gameIsDead)
            return;

        sManager.CleanUp();
        if (good)
            sManager.Play(crateGoodFXSoundclip);
        else
        {
            sManager.Play(crateBadFXSoundclip);
            if (lifeHud.decreaseLifes() <= 0)
            {
                Debug.Log("END GAME BAD!");
                sManager.StopAll();
                die(0);
            }
        }
    }

}
