/*
 * Drives a Zuma-style matching game. Update counts timer down by frame time and spawns a
 * ZumaObject every rate seconds until IsFinished is set. Each spawn gets a random child, except
 * that after nextGood fresh picks one spawn repeats the last pick. OnObjectClick hands over two
 * objects, which fly into the next two firObjects slots and are shown there, while OnBad costs a
 * life. When the slots run out, every object bursts and waitForCompletion ends with die(1).
 * StopFrontTargetToMove stops objects in spawnedZumaObjects up to an index.
 */
using SelbeRio.Events;
using SelbeRio.GameUtil;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelbeRio.Visual;
using DG.Tweening;
using SelbeRio.Sound;
using SelbeRio.Interface;

public class ZumaGameController : MainGameScript
{
    public List<ZumaObject> spawnedZumaObjects = new List<ZumaObject>();
    public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public LifeHUD lifeHud;
    public ParticleSystemCleaner starsFX;
    public ParticleSystemCleaner poofFX;

    public ObjectSequence[] firObjects;

    public ZumaObject zumaObjectPrefab;

    public static ZumaGameController instance;

    public Transform spawnpoint;

    public float timer;
    public float rate;
    public int nextGood = 2;
    public bool IsFinished;

    Randomizer zumaObjectRandom;
    int firIndex;
    int prevIndex;
    bool gameDone;

    SoundClip goodFXSoundClip;
    SoundClip badFXSoundClip;

    int count = 0;

    public void Awake()
    {
        SoundManager.reset();
        goodFXSoundClip = SoundManager.getInstance().addSound(goodFXClip, "SFX");
        badFXSoundClip = SoundManager.getInstance().addSound(badFXClip, "SFX");
        instance = this;
    }

    public void Start()
    {
        zumaObjectRandom = new Randomizer(zumaObjectPrefab.children);
    }

    public void Update()
    {
        if (IsFinished)
            return;
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            SpawnZumaObject();
            timer = rate;
        }
    }

    private void SpawnZumaObject()
    {
        if (!zumaObjectRandom.randomRule.hasNumbersLeft())
        {
            zumaObjectRandom.randomRule.Reset();
        }

        // With six slots, firIndex runs 0, 2, 4, and at 4 the check 5 >= 5 ends the game. gameDone
        // keeps later Update calls from repeating the finale, since IsFinished is not set here.
        if (firFull() || firIndex + 1 >= firObjects.Length - 1)
        {
            if (gameDone)
                return;
            gameDone = true;

            Debug.Log("END GAME GOOD!");


            ZumaObject[] sceneObjects = FindObjectsOfType<ZumaObject>();
            foreach (ZumaObject zo in sceneObjects)
            {
                Instantiate(starsFX, zo.transform.position, this.transform.rotation);
                // Each object is destroyed after a random delay between 0 and 1 s, which staggers
                // the stars.
                Destroy(zo.gameObject, UnityEngine.Random.value);
            }
            StartCoroutine(waitForCompletion());


            return;
        }

        ZumaObject spawnedObject = Instantiate(zumaObjectPrefab, spawnpoint.position, this.transform.rotation);
        // Trace: with count at 0 and then 1, the spawns get random picks. The third spawn sees
        // count == nextGood (2), repeats prevIndex, and draws a new nextGood from 2 to 4, since
        // Range excludes 5.
        if (count == nextGood)
        {
            count = 0;
            spawnedObject.setCurrentChildIndex(prevIndex);
            nextGood = UnityEngine.Random.Range(2, 5);
        }
        else
        {
            prevIndex = zumaObjectRandom.getRandom(false);
            spawnedObject.setCurrentChildIndex(prevIndex);
            count++;
        }

        spawnedZumaObjects.Add(spawnedObject);

        spawnedObject.OnObjectClick += SpawnedZumaObject_OnObjectClick;
        spawnedObject.OnBad += SpawnedZumaObject_OnBad;
    }

    IEnumerator waitForCompletion()
    {
        // Polls each frame until no ZumaObject is left in the scene.
        while (FindObjectsOfType<ZumaObject>().Length > 0)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(1.0f);
        die(1);
    }

    private void SpawnedZumaObject_OnBad(ZumaObject target)
    {
        if (lifeHud != null)
        {
            // Destroy is deferred to the end of the frame, so target.transform can still be read
            // for the poof position. Without lifeHud the object is not removed and only the sound
            // plays. On the last life all tweens are killed and the sound is skipped.
            Destroy(target.gameObject);
            Instantiate(poofFX, target.transform.position, this.transform.rotation);
            if (lifeHud.decreaseLifes() <= 0)
            {
                Debug.Log("END GAME BAD!");
                DOTween.KillAll();
                die(0);
                return;
            }
        }

        badFXSoundClip.Play();
    }

    private void SpawnedZumaObject_OnObjectClick(ZumaObject target, ZumaObject secondTarget)
    {
        // Uses the same bound as SpawnZumaObject: once no full pair of slots is left, mouse
        // capture is turned off and the click is dropped.
        if (firIndex + 1 >= firObjects.Length - 1)
        {
            MouseEventProccessor.Instance.captureEvents = false;
            return;
        }
        target.transform.DOMove(firObjects[firIndex].transform.position, 0.5f);
        // Clearing mask interaction lets the sprites render outside their mask while they fly to
        // the slots.
        target.CurrentChild.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;

        secondTarget.CurrentChild.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
        secondTarget.transform.DOMove(firObjects[firIndex + 1].transform.position, 0.5f);

        target.transform.DOScale(.5f, .5f);
        // The slots, child indexes and firIndex change only when the second object's 0.5 s shrink
        // ends, and both slots take target's child index.
        secondTarget.transform.DOScale(.5f, .5f).OnComplete(
             () =>
             {
                 Destroy(target.gameObject);
                 Destroy(secondTarget.gameObject);
                 firObjects[firIndex].gameObject.SetActive(true);
                 firObjects[firIndex + 1].gameObject.SetActive(true);

                 firObjects[firIndex].setCurrentChildIndex(target.CurrentChildIndex);
                 firObjects[firIndex + 1].setCurrentChildIndex(target.CurrentChildIndex);

                 Instantiate(starsFX,
                     firObjects[firIndex].transform.position,
                     this.transform.rotation);
                 Instantiate(starsFX,
                     firObjects[firIndex + 1].transform.position,
                     this.transform.rotation);

                 firIndex += 2;

                 goodFXSoundClip.Play();
             });
    }

    public void StopFrontTargetToMove(int atIndex)
    {
        // Walks from atIndex down to 0, so the object at atIndex and every one added before it
        // stop.
        for (int i = atIndex; i >= 0; i--)
        {
            spawnedZumaObjects[i].isMoving = false;
        }
    }

    bool firFull()
    {
        // True only when every slot's GameObject is active; an empty array counts as full.
        foreach (ObjectSequence firObject in firObjects)
        {
            if (!firObject.gameObject.activeSelf)
                return false;
        }

        return true;
    }
};
