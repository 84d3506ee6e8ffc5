/*
 * Runs rounds in which the player must collect the five copies of one target shape hidden among
 * distractors at the given points. OznSpawn picks the target, fills and shuffles the shape indexes
 * and places one Ozn per point. Ozn_OnOznClick toggles selections and takes lives for wrong picks.
 * At five collected it clears the board and starts oznGoodCoroutine, which removes the collected
 * shapes, counts the round, and either ends the game after toAsk rounds or spawns the next round.
 * canClick, collectedOzn and lastTargetOzn carry state between these steps.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SelbeRio.GameUtil;
using SelbeRio.Events;
using SelbeRio.Common;
using SelbeRio.Visual;
using SelbeRio.Interface;
using SelbeRio.Sound;

public class OznGame : MainGameScript {

    [Header("References")]
    public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public AudioClip clickFXClip;
    public LifeHUD lifeHud;
    public ParticleSystemCleaner oznDestroyFX, oznGoodFX;

    public Transform[] points;
    public Ozn oznPrefab;
    public int toAsk;
    [ReadOnly] public int asked = 0;

    [Header("Settings")]
    public float destroyDelay = 0.5f;

    Randomizer oznRandomnes, oznGoodRandomnes;
    List<Ozn> collectedOzn;
    /// <summary>
    /// Number of target copies per round; a round completes only at this many collections, so
    /// points needs at least this many entries.
    /// </summary>
    const int oznCount = 5;
    List<int> oznIndexes;
    int goodOznIndex = -1;
    bool canClick = true;
    Ozn lastTargetOzn = null;
    SoundManager sManager;
    SoundClip  goodFXSoundclip, badFXSoundclip, clickFXSoundclip;

    public void Awake() {
        SoundManager.reset();
        this.sManager = SoundManager.getInstance();
        this.goodFXSoundclip = this.sManager.addSound(this.goodFXClip, "SFX");
        this.badFXSoundclip = this.sManager.addSound(this.badFXClip, "SFX");
        this.clickFXSoundclip = this.sManager.addSound(this.clickFXClip, "SFX");

        // oznGoodRandomnes lives across rounds for picking targets, while oznRandomnes is rebuilt
        // for each round's distractors.
        this.oznGoodRandomnes = new Randomizer(this.oznPrefab.children);
        this.OznSpawn();
    }

    private void OznSpawn() {
        this.oznIndexes = new List<int>();
        this.oznRandomnes = new Randomizer(this.oznPrefab.children);
        this.goodOznIndex = this.oznGoodRandomnes.getRandom();
        // Blocking the target index keeps every distractor a different shape from the target.
        this.oznRandomnes.randomRule.addBlock(this.goodOznIndex);
        this.collectedOzn = new List<Ozn>();

        for(int i = 0; i < this.points.Length; i++) {
            // When the distractor pool runs out it is refilled with the target blocked again, so
            // distractors may repeat but never match the target.
            if (!this.oznRandomnes.randomRule.hasNumbersLeft()) {
                this.oznRandomnes.randomRule.Reset();
                this.oznRandomnes.randomRule.addBlock(this.goodOznIndex);
            }
            // The first oznCount entries are the target and the rest are distractors; for example,
            // eight points give five targets and three distractors, mixed by the shuffle below.
            this.oznIndexes.Add(i < oznCount ? this.goodOznIndex : this.oznRandomnes.getRandom());
        }

        ArrayUtils.randomizeList(ref this.oznIndexes);

        for (int i = 0; i < this.points.Length; i++) {
            Ozn o = Instantiate<Ozn>(this.oznPrefab, this.points[i].position, Quaternion.identity);
            // Set right after Instantiate, before the new Ozn's Start runs, so its click handler
            // lands on the chosen child.
            o.setCurrentChildIndex(this.oznIndexes[i]);
            o.OnOznClick += this.Ozn_OnOznClick;
        }

        this.canClick = true;
        this.lastTargetOzn = null;
    }

    private void Ozn_OnOznClick(Ozn targetOzn) {
      
        if (!this.canClick || this.gameIsDead) {
            return;
        }

        // Only targets toggle their border, so the highlight flips in step with adding or removing
        // the shape below.
        targetOzn.EnableBorder(targetOzn.CurrentChildIndex == this.goodOznIndex);

        //deselect
        if(this.collectedOzn.Contains(targetOzn)) {
            this.collectedOzn.Remove(targetOzn);
            return;

        } else if (targetOzn.CurrentChildIndex == this.goodOznIndex) {
            this.collectedOzn.Add(targetOzn);
            if (clickFXSoundclip != null)
                this.clickFXSoundclip.Play();
            else
                Debug.LogError("clickFXSoundclip is not atached!");
        } else {

            // A repeated click on the same wrong shape, straight after itself, costs no further
            // life.
            if (this.lastTargetOzn != null && this.lastTargetOzn == targetOzn) {
                return;
            }
                

            targetOzn.Shake();
            targetOzn.MakeGrayScale();
            if (this.lifeHud != null) {
                int count = this.lifeHud.decreaseLifes();
                if (count <= 0) {
                    this.die(0);
                    Debug.Log("END GAME BAD!");
                    return;
                }
            } else {
                Debug.Log(typeof(LifeHUD) + " is not atached!");
                Debug.Log("Bad ozn!...take life!");
            }

            if (badFXSoundclip != null)
                this.badFXSoundclip.Play();
            else
                Debug.LogError("badFXSoundclip is not atached!");
        }

        if(this.collectedOzn.Count >= oznCount) {
            if (goodFXSoundclip != null)
                this.goodFXSoundclip.Play();
            else
                Debug.LogError("goodFXSoundclip is not atached!");
            this.canClick = false;
            // With all five targets collected, only distractors remain uncollected, and they are
            // destroyed at once with the destroy effect.
            Ozn[] allOzn = GameObject.FindObjectsOfType<Ozn>();
            foreach(Ozn o in allOzn) {
                if (!this.collectedOzn.Contains(o)) {
                    Instantiate<ParticleSystemCleaner>(this.oznDestroyFX, o.transform.position, Quaternion.identity);
                    Destroy(o.gameObject);
                }
            }
            StartCoroutine(this.oznGoodCoroutine());
        }
        this.lastTargetOzn = targetOzn;
    }

    private IEnumerator oznGoodCoroutine() {

        yield return new WaitForSeconds(this.destroyDelay);
        // Shuffling makes the collected shapes vanish in random order, 0.15 to 0.25 s apart.
        ArrayUtils.randomizeList(ref this.collectedOzn);
        foreach (Ozn o in this.collectedOzn) {
            Instantiate<ParticleSystemCleaner>(this.oznGoodFX, o.transform.position, Quaternion.identity);
            Destroy(o.gameObject);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.15f,0.25f));
        }

        yield return new WaitForSeconds(1.5f);

        this.asked++;
        if (this.asked >= this.toAsk) {
            Debug.Log("END GAME GOOD!");
            this.die(1);
            yield break;
        }

        // OznSpawn also re-arms canClick, which stayed false during the removal.
        this.OznSpawn();
    }
}
