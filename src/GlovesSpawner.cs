/*
 * Runs an odd-glove-out round game. Start registers three effect clips and a TimeCalculator built
 * from distance and time, then SpawnGloves lays out pairs plus one unmatched glove for
 * askSequence[step]. Every glove's OnGloveClick goes to Glove_OnGloveClick: the unmatched glove
 * locks all gloves and starts doBackRoutine, while a paired one costs a life. doBackRoutine sends
 * the other gloves away and slides in a copy of the chosen glove. The particle effect it spawns
 * calls GlovesSpawner_ParticleSystemDone, which fades the gloves in glovesOnScreen, advances step,
 * and either ends with die(1) or runs SpawnGloves again.
 */
using DG.Tweening;
using SelbeRio.Animation;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Interface;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GlovesSpawner : MainGameScript
{
    [Header("References")]
    public LifeHUD lifeHud;

    public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public AudioClip succesFXClip;
    public ParticleSystemCleaner gloveFXParticle;

    public Glove glovePrefab;
    public Transform[] screenPositions;

    [Header("Settings")]
    public int[] askSequence;

    public int asked = 0;
    public float spawn_Y;
    public float val_X;
    public float val_Y;
    public float distance;

    public float time;
    public int step = 0;

    // private variables
    TimeCalculator timeCalc;

    List<Glove> glovesOnScreen;

    SoundManager sManager;

    SoundClip goodFXSoundclip;
    SoundClip badFXSoundclip;
    SoundClip succesFXSoundclip;

    public void Start()
    {
        // SoundManager load
        SoundManager.reset();

        sManager = SoundManager.getInstance();

        goodFXSoundclip = sManager.addSound(goodFXClip, "SFX");
        badFXSoundclip = sManager.addSound(badFXClip, "SFX");
        succesFXSoundclip = sManager.addSound(succesFXClip, "SFX");

        timeCalc = new TimeCalculator(distance, time);
        step = 0;

        SpawnGloves();
    }

    private void SpawnGloves()
    {
        Randomizer gloveChildRandomizer = new Randomizer(glovePrefab.children);
        Randomizer positionRandomizer = new Randomizer(screenPositions);

        glovesOnScreen = new List<Glove>();

        // Integer division turns the glove count into pairs, with one glove left over as the
        // unmatched one. A count of 5 gives 2 pairs plus 1 (5 gloves), and 4 gives 1 pair plus 1
        // (3 gloves). A count of 1 or less gives 0, so the loop never runs and no glove appears,
        // not even the unmatched one.
        int pair = (askSequence[step] - 1) / 2;

        //Fist loop for spaw pair of gloves
        for (int i = 0; i < pair; ++i)
        {
            int fPositionIndex = positionRandomizer.getRandom();
            // Each glove starts at its slot's x but at height spawn_Y, then tweens to the slot
            // itself, with a duration from timeCalc for that start and end.
            Vector3 spawnPosition = new Vector3(
                screenPositions[fPositionIndex].position.x,
                spawn_Y,
                0.0f
                );
            float fTime = timeCalc.calcTime(spawnPosition, screenPositions[fPositionIndex].position);

            //Spawning first glove
            Glove fGlove = Instantiate(glovePrefab, spawnPosition, transform.rotation);
            fGlove.setCurrentChildIndex(gloveChildRandomizer.getRandom());
            fGlove.hasPair = true;
            fGlove.Move(screenPositions[fPositionIndex].position, fTime);

            //Spawning seccond glove
            int sPositionIndex = positionRandomizer.getRandom();
            Vector3 sSpawnPostion = new Vector3(
                screenPositions[sPositionIndex].position.x,
                spawn_Y,
                0.0f
                );
            float sTime = timeCalc.calcTime(sSpawnPostion, screenPositions[sPositionIndex].position);

            // This glove is cloned from fGlove rather than the prefab, and unlike the first and
            // the unmatched glove it gets no child index of its own.
            Glove sGlove = Instantiate(fGlove, sSpawnPostion, transform.rotation);
            sGlove.hasPair = true;
            sGlove.Move(screenPositions[sPositionIndex].position, sTime);

            // Both gloves are still at their spawn x, because Move waits 0.25 s before moving, and
            // that x equals their slot x. The glove further right is flipped, or fGlove when the
            // two x values are equal.
            if(fGlove.transform.position.x < sGlove.transform.position.x)
                sGlove.CurrentChild.GetComponent<SpriteRenderer>().flipX = true;                        
            else
                fGlove.CurrentChild.GetComponent<SpriteRenderer>().flipX = true;

            // This is true only on the last pass (i == pair - 1), so each round gets one unmatched
            // glove with a freshly drawn child index.
            if (i >= pair - 1)
            {
                int unPositionIndex = positionRandomizer.getRandom();
                Vector3 unSpwanPosition = new Vector3(
                    screenPositions[unPositionIndex].position.x,
                    spawn_Y,
                    0.0f
                    );
                float unTime = timeCalc.calcTime(unSpwanPosition, screenPositions[unPositionIndex].position);

                Glove unGlove = Instantiate(glovePrefab, unSpwanPosition, transform.rotation);
                unGlove.setCurrentChildIndex(gloveChildRandomizer.getRandom());
                unGlove.hasPair = false;
                unGlove.Move(screenPositions[unPositionIndex].position, unTime);
            }
        }

        // The scene-wide search picks up any Glove still alive. The previous round's gloves are
        // gone by now, because their 0.5 s fade ends before the 1 s Invoke delay.
        glovesOnScreen.AddRange(FindObjectsOfType<Glove>());

        foreach (Glove glove in glovesOnScreen)
        {
            glove.OnGloveClick += Glove_OnGloveClick;
        }

        sManager.CleanUp();
    }


    private void Glove_OnGloveClick(Glove target)
    {
        // clicked on unmatched glove
        if (!target.hasPair)
        {
            goodFXSoundclip.Play();
            target.canClick = false;
            foreach (Glove glove in glovesOnScreen)
            {
                glove.canClick = false;
            }
            StartCoroutine(doBackRoutine(target));
        }
        else
        {
            // clicked on pair glove
            target.canClick = false;
            // A paired glove is locked on its own while the others stay clickable. A life is lost
            // only when lifeHud is set, and die(0) runs once decreaseLifes returns zero or less.
            badFXSoundclip.Play();
            if (lifeHud != null)
            {
                if (lifeHud.decreaseLifes() <= 0)
                {
                    // End Game, -> BAD
                    Debug.Log("END GAME BAD!");
                    die(0);
                }
            }

        }
    }

    private IEnumerator doBackRoutine(Glove target)
    {
        // Every glove except the target tweens back up to its StartPosition, one frame apart.
        foreach (Glove glove in glovesOnScreen)
        {
            if (glove == target)
                continue;

            float duration = timeCalc.calcTime(glove.transform.position, glove.StartPosition);
            glove.MoveBack(duration);

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1.5f);


        float x = 2.5f;
        float right_x = 12.0f;

        // A flipped copy of the chosen glove enters from x = 12 and slides to x = 2.5, while the
        // original moves to x = -2.5, so the two meet around the origin. The copy joins
        // glovesOnScreen so that the later fade removes it too.
        Glove unmatchedGlove = Instantiate(target, new Vector3(right_x, 0.0f, 0.0f), transform.rotation);

        glovesOnScreen.Add(unmatchedGlove);
        unmatchedGlove.canClick = false;

        unmatchedGlove.CurrentChild.GetComponent<SpriteRenderer>().flipX = true;

        unmatchedGlove.transform.DOMoveX(x, 0.75f).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            succesFXSoundclip.Play();
            Instantiate(gloveFXParticle, Vector3.zero, transform.rotation).ParticleSystemDone += GlovesSpawner_ParticleSystemDone;
        });

        target.transform.DOMove(new Vector3(-x, 0.0f, 0.0f), 0.5f).SetEase(Ease.OutExpo);
    }

    private void GlovesSpawner_ParticleSystemDone(ParticleSystemEvent target)
    {
        foreach (Glove glove in glovesOnScreen)
        {
            glove.DoGloveFade();
        }

        // With an askSequence of length 3, rounds use steps 0, 1 and 2, and die(1) follows the
        // third.
        step++;

        if (step >= askSequence.Length)
        {
            Debug.Log("END GAME!");
            die(1);
            return;
        }
        Invoke("SpawnGloves", 1.0f);

    }
};
