using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using Scripts.InterfaceCaiet3;
using UnityEngine;
using DG.Tweening;

public class HopscotchGame : MainGameScript<string> {
    public LifeHUD lifeHud;

    public ParticleSystemCleaner starsFX;

    public AudioClip[] elementsClips;
    public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public AudioClip clickFX;
    public AudioClip jumpFX;

    public Transform camTransform;


    public HopscotchLevel[] levels;

    [ReadOnly]
    public int currentLevelIndex;

    private SoundClip goodFXSoundClip;
    private SoundClip badFXSoundClip;
    private SoundClip clickFXSoundClip;
    private SoundClip jumpFXSoundClip;

    private SoundManager sManager;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        goodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
        badFXSoundClip = sManager.addSound(badFXClip, "SFX");
        clickFXSoundClip = sManager.addSound(clickFX, "SFX");
        jumpFXSoundClip = sManager.addSound(jumpFX, "SFX");
        jumpFXSoundClip.RelativeVolume = 0.25f;

        // add voice clips
        sManager.addSounds(elementsClips, "VOICE");


        // register events
        foreach(HopscotchLevel level in levels)
        {
            level.LevelDone += Level_LevelDone;
            level.OnCheckButtonClick += Level_OnCheckButtonClick;
            level.OnSquareEnter += Level_OnSquareEnter;
            level.OnSquareExit += Level_OnSquareExit;
            level.OnSquareClick += Level_OnSquareClick;
            level.OnBubuJump += Level_OnBubuJump;
        }

        // load lvl
        LoadLevel();
    }

    private void Level_OnBubuJump()
    {
        jumpFXSoundClip.Play();
    }

    private void Level_OnSquareClick()
    {
        sManager.CleanUp();
        clickFXSoundClip.Play();
    }


    private void Level_OnSquareExit()
    {
        sManager.StopAll();
    }


    /// <summary>
    /// Plays the voice clip of the entered square, if there is one
    /// </summary>
    private void Level_OnSquareEnter(string elementName)
    {
        if (elementName != string.Empty && sManager.getLayerByName("VOICE").getSoundByName(elementName) != null)
        {
            SoundClip clip = sManager.getLayerByName("VOICE").getSoundByName(elementName);
            sManager.Play(clip);
        }
    }

    /// <summary>
    /// Rewards a good selection or takes a life for a wrong one
    /// </summary>
    private void Level_OnCheckButtonClick(bool goodSelection)
    {
        if (goodSelection)
        {
            goodFXSoundClip.Play();
            Instantiate(starsFX, Vector3.zero, this.transform.rotation);
        }
        else
        {
            // decrease lifes and end game if necesary..
            if (lifeHud != null && lifeHud.decreaseLifes() <= 0)
            {
                Debug.Log("END GAME BAD!");
                die(0);
            }
            else
            {
                badFXSoundClip.Play();
            }

        }
    }

    /// <summary>
    /// Moves on to the next level and slides the camera to it
    /// </summary>
    private void Level_LevelDone(float camX)
    {

        // switch to the next level
        levels[currentLevelIndex].gameObject.SetActive(false);
        currentLevelIndex++;
        if (currentLevelIndex >= levels.Length)
        {
            Debug.Log("END GAME GOOD!");
            die(1);
            return;
        }

        // if game didn't end
        LoadLevel();

        camTransform.DOMoveX(camX, 1f);

    }

    /// <summary>
    /// Activates the current level
    /// </summary>
    public void LoadLevel()
    {
        sManager.CleanUp();

        levels[currentLevelIndex].gameObject.SetActive(true);
    }
}
