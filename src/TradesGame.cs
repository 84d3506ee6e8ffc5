/*
 * Runs a letter quiz. Each round, Ask spawns the image sequence, shows one randomly indexed child,
 * fades it in and plays its voice clip. The player then presses one of two buttons to say whether
 * the child's name contains z. The canClick flag is shared by both click handlers: it opens when
 * the fade-in ends and closes on a correct answer or on death. A correct answer spawns stars; when
 * they finish, the round is counted and the game either calls Ask again or ends with die(1), while
 * wrong answers cost lives through TakeLife.
 */
using System.Collections;
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using Scripts.InterfaceCaiet3;
using UnityEngine;

public class TradesGame : MainGameScript<string>
{
    [Header("References")] public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public AudioClip[] imagesClips;
    public LifeHUD lifeHud;
    public GameObject relistenButton;
    public GameObject[] answerButtons;
    public ParticleSystemCleaner starsFX;
    public ObjectSequence imageSequence;

    [Header("Settings")] public int toAsk;
    [ReadOnly] public int asked;

    /// <summary>
    /// Ask flips a coin to choose between these pools, goodRandom built with bounds 0 and 9 and
    /// badRandom with 10 and 19. Whether an answer is right depends only on the drawn child's name,
    /// not on the pool it came from.
    /// </summary>
    Randomizer goodRandom;
    Randomizer badRandom;

    ObjectSequence spawnedImage;

    bool canClick;

    const string letter = "z";

    SoundClip goodFXSoundClip;
    SoundClip badFXSoundClip;

    private void Start()
    {
        SoundManager.reset();
        goodFXSoundClip = SoundManager.getInstance().addSound(goodFXClip, "SFX");
        badFXSoundClip = SoundManager.getInstance().addSound(badFXClip, "SFX");

        SoundManager.getInstance().addSounds(imagesClips, "VOICE");

        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

        foreach (GameObject button in answerButtons)
        {
            button.AddComponent<MouseEventSystem>().MouseEvent += OnAnswerButtonClick;
        }

        goodRandom = new Randomizer(0, 9);
        badRandom = new Randomizer(10, 19);


        StartCoroutine(Ask());
    }

    void DoRelisten(GameObject target, MouseEventType type)
    {
        // Replays only while answers are accepted. The clip is looked up by the current child's
        // name, so clip names must match the image children; a clip that is still playing is not
        // restarted.
        if (type == MouseEventType.CLICK && canClick && !gameIsDead && spawnedImage != null && imagesClips.Length != 0)
        {
            if (SoundManager.getInstance().IsPlaying(SoundManager.getInstance().getLayerByName("VOICE")
                .getSoundByName(spawnedImage.CurrentChild.name)))
            {
                return;
            }

            SoundManager.getInstance().Play(SoundManager.getInstance().getLayerByName("VOICE")
                .getSoundByName(spawnedImage.CurrentChild.name));
        }
    }

    IEnumerator Ask()
    {
        // From the second round on, the old image's _Fade is tweened to 1 over 0.5 s, and its
        // object is destroyed after the same 0.5 s.
        if (spawnedImage != null)
        {
            _2dxFX_NewTeleportation2 lastEffect = spawnedImage.CurrentChild.GetComponent<_2dxFX_NewTeleportation2>();
            DOTween.To(() => lastEffect._Fade, (float x) => lastEffect._Fade = x, 1.0f, 0.5f).WaitForCompletion();
            Destroy(spawnedImage.gameObject, 0.5f);
        }

        yield return new WaitForEndOfFrame();

        bool good = Random.value >= 0.5f;

        spawnedImage = Instantiate(imageSequence);
        spawnedImage.setCurrentChildIndex(good ? goodRandom.getRandom() : badRandom.getRandom());

        _2dxFX_NewTeleportation2 effect = spawnedImage.CurrentChild.GetComponent<_2dxFX_NewTeleportation2>();
        // _Fade goes to 0 over 0.5 s after a 0.75 s delay, so canClick opens about 1.25 s after
        // Ask runs.
        DOTween.To(() => effect._Fade, (float x) => effect._Fade = x, 0.0f,
                0.5f).SetDelay(0.75f)
            .OnComplete(() => { canClick = true; });

        if (imagesClips.Length != 0)
        {
            SoundManager.getInstance().Play(SoundManager.getInstance().getLayerByName("VOICE")
                .getSoundByName(spawnedImage.CurrentChild.name));
        }

        RegisterQuestion(false);

        Debug.Log("Asking for: " + spawnedImage.CurrentChild.name);
    }

    void OnAnswerButtonClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick && !gameIsDead)
        {
            // Button 0 means the name contains the letter and button 1 means it does not; each
            // branch pairs this position with ContainsLetter.
            int target_index = System.Array.IndexOf(answerButtons, target);

            if (ContainsLetter(letter) && target_index == 0)
            {
                canClick = false;
                goodFXSoundClip.Play();

                Debug.Log("Great!");
                RegisterAnswer(true, spawnedImage.CurrentChild.name);
                Instantiate(starsFX, imageSequence.transform.position,
                    transform.rotation).ParticleSystemDone += TradesGame_ParticleSystemDone;
            }
            else if (ContainsLetter(letter) && target_index == 1)
            {
                // A wrong press keeps canClick true so the player can retry. The answer is
                // registered and a life is taken only when IsUniqueBadAnswer returns true.
                if (IsUniqueBadAnswer(spawnedImage.CurrentChild.name))
                {
                    Debug.Log("The image contains the letter Z, you selected the wrong button!");
                    RegisterAnswer(false, spawnedImage.CurrentChild.name);
                    TakeLife();
                }
            }
            else if (!ContainsLetter(letter) && target_index == 0)
            {
                if (IsUniqueBadAnswer(spawnedImage.CurrentChild.name))
                {
                    Debug.Log("The image does not contain the letter Z, you selected the wrong button!");
                    RegisterAnswer(false, spawnedImage.CurrentChild.name);
                    TakeLife();
                }
            }
            else
            {
                Debug.Log("The image does not contain the letter Z. Good!");
                canClick = false;
                goodFXSoundClip.Play();

                Debug.Log("Great!");

                RegisterAnswer(true, spawnedImage.CurrentChild.name);

                Instantiate(starsFX, imageSequence.transform.position,
                    transform.rotation).ParticleSystemDone += TradesGame_ParticleSystemDone;
            }
        }
    }

    /// <summary>
    /// Without a LifeHUD nothing happens. Otherwise one life is removed, die(0) runs once the
    /// returned count is 0 or less, and the bad sound plays either way.
    /// </summary>
    void TakeLife()
    {
        if (lifeHud != null)
        {
            if (lifeHud.decreaseLifes() <= 0)
            {
                canClick = false;
                die(0);
                Debug.Log("END GAME BAD!");
            }

            badFXSoundClip.Play();
        }
    }


    void TradesGame_ParticleSystemDone(ParticleSystemEvent target)
    {
        // With toAsk 5, the fifth finished star burst raises asked to 5 and ends the game instead
        // of asking again.
        asked++;

        if (asked >= toAsk)
        {
            Debug.Log("END GAME GOOD!");
            die(1);
        }
        else
        {
            StartCoroutine(Ask());
        }
    }

    /// <summary>
    /// string.Contains is case-sensitive, so an upper-case Z does not match.
    /// </summary>
    bool ContainsLetter(string letter)
    {
        return spawnedImage.CurrentChild.name.Contains(letter);
    }
}
