/*
 * Runs a round-based sorting game in which each round spawns a C_Sequence whose outer child index,
 * 0 or 1, decides whether the player must click c_letter or trash. Its inner child comes from the
 * matching pool and names the voice clip played at spawn. Clicks go to Check. A correct answer
 * tweens the item into its target and destroys it, and the resulting OnDestroyEvent counts the
 * round and spawns the next one until toAsk is reached, after which die() clears leftovers and
 * calls die(1). A wrong answer takes a life from LifeHUD, and running out calls die(0). canClick
 * goes false on a correct answer and true again when the next sequence reports ready.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using SelbeRio.Interface;
using SelbeRio.Common;
using SelbeRio.Visual;
using DG.Tweening;
using SelbeRio.Events;
using SelbeRio.Sound;
using SelbeRio.GameUtil;

public class C_SequenceGame : MainGameScript
{
    public LifeHUD lifeHud;
    public AudioClip[] clips;
    public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public int toAsk;
    [ReadOnly]
    public int asked = 0;

    public ParticleSystemCleaner poofFX;
    public ParticleSystemCleaner starsFX;

    public ObjectSequence bubuHead;
    public GameObject relistenButton;
    public ScalingBar _bar;
    public GameObject c_letter;
    public GameObject trash;
    public C_Sequence objectSequencePrefab;

    Randomizer typeRandomnes;
    Randomizer goodObjectRandomnes;
    Randomizer badObjectRandomnes;

    public float SCREEN_Y;
    public float LETTER_X;
    public float duration;
    public float barScaleDuration;
    public Ease barScaleType = Ease.Linear;

    C_Sequence spawnedSequence;

    SoundClip goodFXSoundclip;
    SoundClip badFXSounclip;
    SoundManager sManager;

    string playingSoundName = string.Empty;

    GameObject lastTarget;

    public bool canClick = true;

    public void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();

        goodFXSoundclip = sManager.addSound(goodFXClip, "SFX");
        badFXSounclip = sManager.addSound(badFXClip, "SFX");

        sManager.addSounds(clips, "VOICE");

        // The randomizers are built from the prefab's children, so the indices they return match
        // every instance cloned from it: outer types, then the inner items of type 0 and of type
        // 1.
        typeRandomnes = new Randomizer(objectSequencePrefab.children, false);
        goodObjectRandomnes = new Randomizer(objectSequencePrefab.children[0].GetComponent<ObjectSequence>().children, false);
        badObjectRandomnes = new Randomizer(objectSequencePrefab.children[1].GetComponent<ObjectSequence>().children, false);

        // Each target gets a MouseEventSystem at runtime that forwards its mouse events to the
        // handlers below.
        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(OnRelistenClick);
        c_letter.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(OnLetterClick);
        trash.AddComponent<MouseEventSystem>().MouseEvent += new GenericMouseEvent<GameObject>.MouseDelegate(OnTrashClick);

        SpawnSequence();
    }

    private void OnTrashClick(GameObject target, SelbeRio.Events.MouseEventType type)
    {
        if (type == SelbeRio.Events.MouseEventType.MOUSE_DOWN && canClick)
        {
            Check(1, target);
        }
    }

    private void OnLetterClick(GameObject target, SelbeRio.Events.MouseEventType type)
    {
        if(type == SelbeRio.Events.MouseEventType.MOUSE_DOWN && canClick)
        {
            Check(0, target);
        }
    }

    private void OnRelistenClick(GameObject target, SelbeRio.Events.MouseEventType type)
    {
        if (type == SelbeRio.Events.MouseEventType.MOUSE_DOWN)
        {
            // Replays the current round's VOICE clip, looked up by name, only if it isn't already
            // playing, so repeated taps don't stack it.
            if (!sManager.IsPlaying(sManager.getLayerByName("VOICE").getSoundByName(playingSoundName)))
                sManager.Play(sManager.getLayerByName("VOICE").getSoundByName(playingSoundName));
        }
    }

    public void SpawnSequence()
    {
        // When the type rule has no numbers left it is reset before the next draw, so rounds never
        // run out of types.
        if (!typeRandomnes.randomRule.hasNumbersLeft())
            typeRandomnes.randomRule.Reset();

        _bar.precentage = 100;

        spawnedSequence = Instantiate(objectSequencePrefab);
        spawnedSequence.setCurrentChildIndex(typeRandomnes.getRandom(false));

        ObjectSequence _spawnedInnerSequence = spawnedSequence.CurrentChild.GetComponent<ObjectSequence>();
        // The type rule's last block selects the pool. When it is 0 the inner item comes from
        // goodObjectRandomnes, otherwise from badObjectRandomnes.
        _spawnedInnerSequence.setCurrentChildIndex(typeRandomnes.randomRule.getLastBlock() == 0 ? goodObjectRandomnes.getRandom(false) : badObjectRandomnes.getRandom(false));
        spawnedSequence.sequenceState = C_Sequence.State.IDLE;

        // With complete false, Move places the item at start_x/start_y and ends in READY. That
        // READY state fires SpawnedSequence_OnReady, which sets canClick back to true.
        spawnedSequence.Move(-1.45f, SCREEN_Y, duration, Ease.OutExpo, false);
        spawnedSequence.OnDestroyEvent += new UnityAction<bool>(ObjectSequence_OnDestroyEvent);
        spawnedSequence.OnReady += new UnityAction(SpawnedSequence_OnReady);

        //Sound og diktor
        playingSoundName = _spawnedInnerSequence.CurrentChild.name;
        sManager.Play(sManager.getLayerByName("VOICE").getSoundByName(playingSoundName));

        // lastTarget is cleared so the first wrong click of a new round always counts.
        lastTarget = null;
        bubuHead.setCurrentChildIndex(0);
    }

    private void SpawnedSequence_OnReady()
    {
        canClick = true;
    }

    private void Check(int side, GameObject target)
    {
        // side is 0 for c_letter and 1 for trash. For example, an outer child index of 1 with a
        // trash click gives 1 == 1, which is correct.
        bool _correct = spawnedSequence.CurrentChildIndex == side;

        if (_correct)
        {
            bubuHead.setCurrentChildIndex(1);

            // Clicking stays off until the next spawned sequence finishes its move and reports
            // ready.
            canClick = false;
            Instantiate(starsFX, Vector3.zero, Quaternion.identity);
            goodFXSoundclip.Play();

            if (side == 0)
            {
                // The item moves to the letter in 0.5 s while the 1 s scale tween is still
                // running. DOKill stops that scale tween before SelfDestroy(true, false) destroys
                // the item at once and lets the letter animate.
                spawnedSequence.transform.DOScale(0.1f, 1f);
                spawnedSequence.transform.DOMove(c_letter.transform.position, 0.5f).OnComplete(() =>
                {
                    spawnedSequence.transform.DOKill();
                    spawnedSequence.SelfDestroy(true, false);
                });
            }
            else
            {
                spawnedSequence.transform.DOScale(0.1f, 1f);
                // Jumps once with height 5 into the trash over 1 s. animLetter is false, so the
                // destroy handler skips the letter animation.
                spawnedSequence.transform.DOJump(trash.transform.position, 5f, 1, 1f).OnComplete(() =>
                {
                    spawnedSequence.transform.DOKill();
                    spawnedSequence.SelfDestroy(false, false);
                });
            }
        }
        else {
            // Without a LifeHUD, a wrong click only updates lastTarget and plays the bad sound.
            if (lifeHud != null)
            {
                if (lastTarget != null && lastTarget == target) //aynı yerde kalırsa 1 hata say
                    return;

                bubuHead.setCurrentChildIndex(2);

                // When decreaseLifes returns 0 or less, every tween is killed and die(0) is
                // called. The bad sound and the lastTarget update still run afterwards.
                if (lifeHud.decreaseLifes() <= 0)
                {
                    DOTween.KillAll();
                    Debug.Log("END GAME BAD!");
                    die(0);
                }
            }

            // Remembered so that another wrong click on this same target is ignored.
            lastTarget = target;
            badFXSounclip.Play();
        }
    }

    /// <summary>
    /// Called from C_Sequence.SelfDestroy, which is the only point where a round is counted.
    /// </summary>
    private void ObjectSequence_OnDestroyEvent(bool animLetter)
    {
        if (animLetter)
        {
            Debug.Log("Do letter animation");
            // DORewind before DOPlay restarts the letter's tween from the beginning on every
            // correct letter answer.
            c_letter.GetComponent<DOTweenAnimation>().DORewind();
            c_letter.GetComponent<DOTweenAnimation>().DOPlay();
            Instantiate(starsFX, c_letter.transform.position, Quaternion.identity);
            goodFXSoundclip.Play();
        }

        asked++;

        // For example, with toAsk 5 the fifth destroyed sequence kills all tweens and starts the
        // closing coroutine instead of spawning a sixth.
        if (asked >= toAsk)
        {
            DOTween.KillAll();
            Debug.Log("END GAME GOOD!");
            StartCoroutine(die());
            return;
        }

        SpawnSequence();
    }

    /// <summary>
    /// Waits 0.25 s, destroys every C_Sequence still in the scene, then calls the inherited die(1).
    /// </summary>
    IEnumerator die()
    {
        yield return new WaitForSeconds(0.25f);

        C_Sequence[] cequencesOnScreen = FindObjectsOfType<C_Sequence>();
        if (cequencesOnScreen.Length > 0)
        {
            foreach (C_Sequence seq in cequencesOnScreen)
                Destroy(seq.gameObject);
        }

        die(1);
    }
}
