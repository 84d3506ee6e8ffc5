/*
 * Runs a game in which planets of up to eight kinds cross the screen on orbit paths and the player
 * fires satellites from arrow points to give each planet kind one satellite. SpawnPlanet runs
 * repeatedly, placing a planet of a kind not already on screen and showing any satellite that kind
 * already owns. An arrow click launches one satellite at a time. A hit on a kind with no satellite
 * records it in satelites and attaches it, and three seconds later the game is won if every slot
 * is filled.
 */
using UnityEngine;
using DG.Tweening;
using SelbeRio.Visual;
using SelbeRio.Events;
using SelbeRio.Sound;
using SelbeRio.GameUtil;
using System.Collections.Generic;
using System.Collections;
using SelbeRio.Interface;

public class SateliteShooterMain : MainGameScript {

    public AudioClip goodFXClip;
    public float orbitSpeed = 10, sateliteFlyTime = 1, spawnInterval = 3;
    public DOTweenPath[] orbits;
    public ObjectSequence planetPrefab, satelitePrefab;
    public Transform[] SateliteSpawnPoints, SateliteTargetPoints;
    public GameObject[] arrows;

    Randomizer planetRandom;
    ObjectSequence currentSatelite;
    [SerializeField] List<ObjectSequence> activePlanets = new List<ObjectSequence>();
    /// <summary>
    /// One slot per planet kind, indexed by the planet's child index; it holds the satellite's
    /// child index, or -1 while that kind has none.
    /// </summary>
    int[] satelites = new int[8];
    bool canClick = true;
    SoundClip goodFXSoundClip;

    void Start() {

        SoundManager.reset();
        this.goodFXSoundClip = SoundManager.getInstance().addSound(this.goodFXClip, "SFX");

        for (int i = 0; i < satelites.Length; i ++) {
            satelites[i] = -1;
        }

        // Starts spawning at once and repeats every spawnInterval seconds.
        InvokeRepeating("SpawnPlanet", 0, spawnInterval);
        planetRandom = new Randomizer(planetPrefab.children);

        foreach (GameObject g in this.arrows) {
            g.AddComponent<MouseEventSystem>().MouseEvent += this.doArrowClick;
        }
    }

    private void doArrowClick(GameObject target, MouseEventType type) {
        if (type == MouseEventType.ON_DOWN) {
            if (!this.canClick) {
                return;
            }

            // Only one satellite flies at a time; SateliteDone clears currentSatelite after a hit
            // or when the satellite reaches its target point.
            if (this.currentSatelite == null) {
                // The arrow's position in arrows picks the matching spawn and target points, so
                // the three arrays must line up.
                int index = System.Array.IndexOf(this.arrows,target);
                this.currentSatelite = Instantiate<ObjectSequence>(this.satelitePrefab, this.SateliteSpawnPoints[index].position, Quaternion.identity);
                this.currentSatelite.transform.LookAt2D(this.SateliteTargetPoints[index]);
                this.currentSatelite.setRandomCurrentChildIndex();
                this.currentSatelite.transform.DOMove(this.SateliteTargetPoints[index].position, this.sateliteFlyTime).SetEase(Ease.Linear).OnComplete(this.SateliteDone);

                this.currentSatelite.gameObject.AddComponent<ColliderEventSystem>().ColliderEntered += this.SateliteShooterMain_ColliderEntered;
            }
        }
    }

    private void SateliteShooterMain_ColliderEntered(ColliderEventSystem eventTarget, Collider2D other) {
      

        if (other.transform.parent != null) {
            Debug.Log(other.transform.parent);
            // Only colliders whose parent name starts with "Planete" count as planets; the
            // parent's ObjectSequence gives the planet kind.
            if (other.transform.parent.name.StartsWith("Planete")) {
                ObjectSequence planet = other.transform.parent.GetComponent<ObjectSequence>();
                int planeteSatelite = this.satelites[planet.CurrentChildIndex];
                // A planet kind that already owns a satellite is ignored, and the shot keeps
                // flying.
                if (planeteSatelite == -1) {
                    this.goodFXSoundClip.Play();
                    this.satelites[planet.CurrentChildIndex] = (int)this.currentSatelite.CurrentChildIndex;
                    this.addSatelite(planet);
                    this.SateliteDone();

                    StartCoroutine(this.CheckIfGameIsDone());
                } 
            }
        }
    }


    private IEnumerator CheckIfGameIsDone() {

        yield return new WaitForSeconds(3);

        bool allGood = true;
        for (int i = 0; i < this.satelites.Length; i++) {
            if (this.satelites[i] == -1) {
                allGood = false;
            }
        }

        if (allGood) {
            this.die(1);
        }
    }

    private void addSatelite(ObjectSequence planet) {
        int planeteSatelite = this.satelites[planet.CurrentChildIndex];

        if (planeteSatelite == -1) {
            return;
        }

        // The satellite sits under the first child of the first child of the planet's current
        // visual, which is then spun 30 degrees every 0.2 s without end.
        ObjectSequence satelite = Instantiate<ObjectSequence>(this.satelitePrefab, planet.CurrentChild.transform.GetChild(0).GetChild(0));
        satelite.transform.localPosition = Vector3.zero;
        satelite.setCurrentChildIndex(planeteSatelite);
        planet.CurrentChild.transform.GetChild(0).DOBlendableRotateBy(new Vector3(0, 0, 30), 0.2f, RotateMode.Fast).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }

    void SpawnPlanet() {
        // When the pool runs out it is refilled with the kinds on screen blocked; for example,
        // with kinds 2 and 5 orbiting, the next draws exclude 2 and 5.
        if (!this.planetRandom.randomRule.hasNumbersLeft()) {
            this.planetRandom.randomRule.Reset();
            foreach(ObjectSequence o in this.activePlanets) {
                this.planetRandom.randomRule.addBlock((int)o.CurrentChildIndex);
            }
        }
        
        int planetIndex = planetRandom.getRandom();
        DOTweenPath targetOrbit = this.orbits[planetIndex];
        ObjectSequence currentPlanet = Instantiate<ObjectSequence>(planetPrefab, targetOrbit.gameObject.transform.position, Quaternion.identity);
        currentPlanet.setCurrentChildIndex(planetIndex);
        this.activePlanets.Add(currentPlanet);

        // orbitSpeed is the tween duration in seconds, the same wait OrbitTweenDone uses before
        // removing the planet.
        currentPlanet.transform.DOPath(targetOrbit.path.wps, this.orbitSpeed, PathType.CatmullRom, PathMode.TopDown2D, 10).SetEase(Ease.Linear);
        

        // Shows any satellite this kind has already earned on the new planet.
        this.addSatelite(currentPlanet);
        StartCoroutine(OrbitTweenDone(currentPlanet));
    }

    IEnumerator OrbitTweenDone(ObjectSequence planet) {
        yield return new WaitForSeconds(orbitSpeed);

        this.activePlanets.Remove(planet);
        // Kills the endless spin started in addSatelite before destroying the planet.
        planet.CurrentChild.transform.GetChild(0).DOKill();
        Destroy(planet.gameObject);
    }

    private void SateliteDone() {
        // Killing the move tween keeps its OnComplete from calling this again after a hit has
        // destroyed the satellite.
        this.currentSatelite.transform.DOKill();
        Destroy(this.currentSatelite.gameObject);
        this.currentSatelite = null;
    }
}
