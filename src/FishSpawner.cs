/*
 * Spawns fish on a repeating timer, with at most maxFishOnPath alive at once. Each fish starts at
 * point_A or point_B at random, faces along its path, and tweens to the other point. A fish shows
 * letter index 0 when Random.value is 0.6 or less; otherwise its letter comes from
 * letterRandomizer, which has 0 added as a block. Each fish's OnFishKill lowers the live count so
 * another can spawn.
 */
using UnityEngine;
using SelbeRio.Common;
using SelbeRio.Visual;
using SelbeRio.Events;
using DG.Tweening;
using UnityEngine.Events;
using GEU = SelbeRio.GameUtil;

/// <summary>
/// Fish spawner class for fish pooling
/// </summary>
public class FishSpawner : MonoBehaviour
{
    [Header("General References")]
    public Fish fishPrefab;
    public ObjectSequence letterSequence;
    public Transform point_A;
    public Transform point_B;

    [Space(10f)]
    [Header("Settings")]
    public float duration;
    public float time;
    public float repeatRate;
    public int maxFishOnPath;
    public Ease easeType = Ease.Linear;

    private Fish currentSpawnedFish;
    public Fish CurrentSpawnedFish
    {
        get { return currentSpawnedFish; }
        private set { currentSpawnedFish = value; }
    }

    private GEU.Randomizer letterRandomizer;

    private int count = 0;

    public void Start()
    {
        letterRandomizer = new GEU.Randomizer(letterSequence.children, false);
        letterRandomizer.randomRule.addBlock(0);
        // DoFishSpawn is called by name, so renaming that method breaks spawning without a compile
        // error.
        InvokeRepeating("DoFishSpawn", time, repeatRate);
    }

    public void DoFishSpawn()
    {
        // count only drops through OnFishKill, so once the cap is reached, spawning waits for a
        // fish to be killed.
        if (count >= maxFishOnPath)
            return;

        Vector3 spawnPosition = (Random.value >= 0.5f) ? point_A.position : point_B.position;
        CurrentSpawnedFish = Instantiate(fishPrefab, spawnPosition, transform.rotation);

        if (!letterRandomizer.randomRule.hasNumbersLeft())
            letterRandomizer.randomRule.Reset();

        // Random.value of 0.6 or less gives index 0, so about 60% of fish show that letter.
        currentSpawnedFish.LetterSequence.setCurrentChildIndex(Random.value <= 0.6f ? 0 : letterRandomizer.getRandom(false));

        // A fish starting at point_A gets -1 and any other gets 1. The destination below is the
        // opposite point.
        CurrentSpawnedFish.Flip((spawnPosition == point_A.position) ? -1 : 1);

        Vector3 destination = (spawnPosition == point_A.position) ? point_B.position : point_A.position;
        CurrentSpawnedFish.MoveToDirection(destination, duration,easeType);

        currentSpawnedFish.OnFishKill += CurrentSpawnedFish_OnFishKill;
        count++;
    }

    private void CurrentSpawnedFish_OnFishKill()
    {
        // count is never decremented below zero.
        if (count > 0)
            count--;
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        // The spawn path is drawn in the editor only while this object is selected.
        Gizmos.DrawLine(point_A.position, point_B.position);
    }
}
