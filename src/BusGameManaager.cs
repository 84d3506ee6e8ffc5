/*
 * Runs a counting round: a spoken question asks for a number of free seats, the bus drives to
 * stationX, the player clicks kids to board them and then clicks the traffic light to send the bus
 * away. Start registers the sounds and click handlers and then calls Ask. Ask plays the question
 * and drives the bus in. Bus_OnPointReached unlocks clicks at the station and, at endX, starts the
 * next question. The click handlers share canClick, addedKids and lastClickedKids, and Ask resets
 * the last two for each question.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SelbeRio.GameUtil;
using SelbeRio.Events;
using SelbeRio.Common;
using SelbeRio.Visual;
using SelbeRio.Localization;
using SelbeRio.Sound;
using SelbeRio.Interface;

public class BusGameManaager : MainGameScript {

    public AudioClip goodFXClip;
    public AudioClip badFXClip;
    public AudioClip clickFXClip;
    public AudioClip[] busClips;
    public LifeHUD lifeHud;
    public ParticleSystemCleaner starsFX;

    public GameObject trafficLight;
    public GameObject[] kids;
    public GameObject reload, relistenButton;
    public ObjectSequence lightSequence;
    public float stationX;
    public float endX;
    public Bus bus;

    /// <summary>
    /// Each question's index is also the kid count the light accepts, so indexes 0 to 4 mean 0 to 4
    /// boarded kids; busSoundClips must hold a voice clip at each of these indexes.
    /// </summary>
    string[] questions = {
        "Autobuzul nu mai are niciun loc liber.",
        "Un singur loc liber este în autobuz.",
        "În autobuz sunt două locuri libere.",
        "Mai sunt disponibile 3 locuri în autobuz.",
        "Autobuzul are 4 locuri libere."
    };

    Randomizer questionRandomnes;
    SoundManager sManager;
    List<SoundClip> busSoundClips;
    SoundClip goodFXSoundclip, badFXSoundclip, clickFXSoundclip;
    /// <summary>
    /// Gates only the traffic light; a wrong answer clears it and a kid click sets it again, so the
    /// light stays locked until another kid is clicked.
    /// </summary>
    bool canClick = true;
    int addedKids = 0;
    /// <summary>
    /// Kids hidden during the current question, kept so ResetLastKids can show them again on
    /// reload.
    /// </summary>
    List<GameObject> lastClickedKids;

    public void Start()
    {
        SoundManager.reset();
        this.sManager = SoundManager.getInstance();
        busSoundClips = this.sManager.addSounds(this.busClips, "VOICE");
        this.goodFXSoundclip = this.sManager.addSound(this.goodFXClip, "SFX");
        this.badFXSoundclip = this.sManager.addSound(this.badFXClip, "SFX");
        this.clickFXSoundclip = this.sManager.addSound(this.clickFXClip, "SFX");

        questionRandomnes = new Randomizer(questions);
        this.trafficLight.AddComponent<MouseEventSystem>().MouseEvent += this.OnLightClick;
        foreach(GameObject g in kids) {
            g.AddComponent<MouseEventSystem>().MouseEvent += this.OnKidClick;
        }
        reload.AddComponent<MouseEventSystem>().MouseEvent += this.DoReload;
        relistenButton.AddComponent<MouseEventSystem>().MouseEvent += this.DoRelisten;
        // The bus reports each arrival through OnPointReached, and that handler drives the station
        // and end-of-trip flow.
        this.bus.OnPointReached += this.Bus_OnPointReached;

        this.Ask(false);
    }

    private void DoRelisten(GameObject target, MouseEventType type) {
        if (type == MouseEventType.ON_DOWN) {
            if (this.bus.busState == Bus.BusState.MOVING) {
                return;
            }

            // getLastBlock is read back as the current question's index, as Ask does on reload, so
            // this replays the same clip, and only if it is not already playing.
            if(!sManager.IsPlaying(busSoundClips[questionRandomnes.randomRule.getLastBlock()])) {
                sManager.Play(busSoundClips[questionRandomnes.randomRule.getLastBlock()]);
            }
        }

    }

    private void DoReload(GameObject target, MouseEventType type) {
        if (type == MouseEventType.ON_DOWN) {
            if (this.bus.busState == Bus.BusState.MOVING) {
                return;
            }

            this.ResetLastKids();
            // The reload flag travels with the bus to endX and reaches Ask(true), which repeats
            // the same question instead of drawing a new one.
            this.bus.MoveBus(this.endX, true);

        }
    }

    private void OnKidClick(GameObject target, MouseEventType type) {
        if (type == MouseEventType.ON_DOWN) {
            // Clicks are ignored while the bus drives and once its number sequence shows its last
            // child, which caps how many kids can board.
            if (this.bus.busState == Bus.BusState.MOVING || this.bus.busNumberSequence.CurrentChildIndex >= this.bus.busNumberSequence.children.Length-1) {
                return;
            }

            if (clickFXSoundclip != null)
                this.clickFXSoundclip.Play();
            else
                Debug.LogError("clickFXSoundclip is not atached!");

            // Re-arms the light after a wrong answer, so each retry follows a fresh kid click.
            this.canClick = true;
            this.addedKids++;
            this.bus.SetNumber(this.addedKids);
            target.SetActive(false);
            this.lastClickedKids.Add(target);
        }
    }

    private void OnLightClick(GameObject target, MouseEventType type) {

        if (type == MouseEventType.ON_DOWN &&  !this.gameIsDead && this.canClick) {

            if(this.bus.busState == Bus.BusState.MOVING){
                return;
            }

            // The answer is correct when the bus's kidsCount equals the current question index;
            // for example, index 3 needs exactly three kids aboard.
            if (this.bus.kidsCount == this.questionRandomnes.randomRule.getLastBlock()) {
                this.canClick = false;
                // Setting MOVING at once blocks kid, reload and relisten clicks during the
                // 2.5-second light animation, before MoveBus is actually called.
                this.bus.busState = Bus.BusState.MOVING;
                Debug.Log("Good click");
                if (goodFXSoundclip != null)
                    this.goodFXSoundclip.Play();
                else
                    Debug.LogError("goodFXSoundclip is not atached!");
                Instantiate<ParticleSystemCleaner>(this.starsFX, Vector2.zero, Quaternion.identity);
                StartCoroutine(this.lightCoroutine());
            } else {
                this.canClick = false;
                Debug.Log("Bad click\nkids on bus: "+this.bus.kidsCount + "\nkids to be: " + this.questionRandomnes.randomRule.getLastBlock());
                if (this.lifeHud != null) {
                    // The game ends as lost once the count returned by decreaseLifes reaches zero
                    // or below.
                    if (this.lifeHud.decreaseLifes() <= 0) {
                        Debug.Log("END GAME BAD!");
                        this.die(0);
                    }
                } else {
                    Debug.LogError(typeof(LifeHUD) + " is not atached!");
                    Debug.Log("Bad kid selection!.. reload?");
                }
                if (badFXSoundclip != null)
                    this.badFXSoundclip.Play();
                else
                    Debug.LogError("badFXSoundclip is not atached!");
            }
        }
    }

    /// <summary>
    /// Steps the light to child 1, waits 1.5 s, steps to child 2, waits 1 s, then drives the bus to
    /// endX without reload.
    /// </summary>
    private IEnumerator lightCoroutine() {
        yield return new WaitForEndOfFrame();

        this.lightSequence.setCurrentChildIndex(1);

        yield return new WaitForSeconds(1.5f);

        this.lightSequence.setCurrentChildIndex(2);

        yield return new WaitForSeconds(1.0f);

        this.bus.MoveBus(this.endX, false);
    }

    private void Bus_OnPointReached(float X, bool reload) {
        // Arrivals are told apart by exact comparison with endX; any other point counts as the
        // station, where the light is re-armed and the bus stands.
        if (X == this.endX) {
            this.bus.ResetBus();
            Ask(reload);
        } else {
            this.canClick = true;
            this.bus.busState = Bus.BusState.STAND;
        }


    }

    public void Ask(bool reload) {

        if (this.gameIsDead) {
            return;
        }
        
        //all questions asked!
        if(!reload && !this.questionRandomnes.randomRule.hasNumbersLeft()) {
            Debug.Log("END GAME GOOD!");
            this.die(1);
            return;
        }

        if (reload) {
            this.ResetLastKids();
        } 

        this.addedKids = 0;
        this.lastClickedKids = new List<GameObject>();

        this.lightSequence.setCurrentChildIndex(0);

        this.sManager.CleanUp();

        int qIndex = reload ? this.questionRandomnes.randomRule.getLastBlock() : this.questionRandomnes.getRandom();

        this.busSoundClips[qIndex].Play();
        this.bus.ResetBus();
        this.bus.MoveBus(stationX, reload);
        Debug.Log(this.questions[qIndex]);
    }

    private void ResetLastKids() {
        foreach (GameObject k in this.lastClickedKids) {
            k.SetActive(true);
        }

        // Putting the number display back to child 0 also lifts the boarding cap checked in
        // OnKidClick.
        this.bus.busNumberSequence.setCurrentChildIndex(0);
    }
}
