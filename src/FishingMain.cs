/*
 * Handles scoring and sound for the fishing game on top of FishingHook. A good catch raises
 * fished. At ofFishing it plays the end sound, blocks the hook and calls die(1). A bad catch takes
 * a life from LifeHUD and calls die(0) at zero or less, then plays the bad sound and a poof at the
 * fish. Hook sound cues arrive as names through PlaySound. Update raycasts every click and kills
 * all tweens when a collider named gameCloseButton is hit.
 */
using SelbeRio.Interface;
using SelbeRio.Visual;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using SelbeRio.Sound;
using SelbeRio.GameUtil;

public class FishingMain : MainGameScript
{
    [Header("General References")]
    public AudioClip clickFXClip;
    public AudioClip goodFXClip;
    public AudioClip endFXClip;
    public AudioClip badFXClip;
    public LifeHUD lifeHud;

    public FishingHook hook;
    public ParticleSystemCleaner poofFX;

    [Space(10f)]
    [Header("Settings")]
    public int ofFishing;
    [ReadOnly]
    public int fished = 0;

    private SoundManager sManager;
    private SoundClip clickFXSoundclip;
    private SoundClip goodFXSoundclip;
    private SoundClip endFXSoundclip;
    private SoundClip badFXSoundclip;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        clickFXSoundclip = sManager.addSound(clickFXClip, "SFX");
        goodFXSoundclip = sManager.addSound(goodFXClip, "SFX");
        endFXSoundclip = sManager.addSound(endFXClip, "SFX");
        badFXSoundclip = sManager.addSound(badFXClip, "SFX");

        hook.OnFishFished += new UnityAction<bool,Fish>(Hook_OnFishFished);
        hook.HookEvent += new UnityAction<string>(PlaySound);
    }

    private void Hook_OnFishFished(bool goodFish, Fish fish)
    {
        // The inherited gameIsDead flag drops catch reports that arrive after the game has ended.
        if (gameIsDead)
            return;

        if (goodFish)
        {
            fished++;
            // For example, with ofFishing 3 the third good catch ends the game.
            if (fished >= ofFishing)
            {
                PlaySound("endFXSoundclip");
                hook.blockFishing = true;
                Debug.Log("END GAME GOOD!");
                die(1);
            }
        }
        else
        {
            if (lifeHud != null)
            {
                if (lifeHud.decreaseLifes() <= 0)
                {
                    Debug.Log("END GAME BAD!");
                    die(0);
                }
            }
            else {
                // Without a LifeHUD the error is logged and no life is taken, but the effects
                // below still play.
                Debug.LogError(typeof(LifeHUD) + " is not atached!");
                Debug.Log("Bad fish!...take life!");
            }


            //Sounds & FXs
            if (badFXSoundclip != null)
                badFXSoundclip.Play();
            Instantiate(poofFX, fish.transform.position, Quaternion.identity);
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            // A ray with zero direction returns the collider found at the touched point, if there
            // is one.
            RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);

            if (hit.collider != null)
            {
                if (hit.collider.name == "gameCloseButton")
                {
                    // The fish tweens are stopped first, then every remaining tween.
                    Fish[] fishes = FindObjectsOfType<Fish>();
                    foreach (Fish f in fishes)
                        f.transform.DOKill();

                    DOTween.KillAll();
                }

                Debug.Log(hit.collider.name);
            }
        }
    }

    public void PlaySound(string name)
    {
        // Any name other than the click or good names, including "endFXSoundclip", plays the end
        // sound.
        if (name == "clickFXSoundclip")
            sManager.Play(clickFXSoundclip);
        else if(name == "goodFXSoundclip")
            sManager.Play(goodFXSoundclip);
        else
            sManager.Play(endFXSoundclip);
    }
}
