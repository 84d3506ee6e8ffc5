/*
 * Turns crush-game matches into progress toward a win. With useProgressBar on, each match throws a
 * copy of the matched candy's prefab from spawnPoint to the bag, spawns a star effect and adds the
 * match count to the bar. When the bar reaches 100, all tweens are killed and the game ends once
 * through Die. With the bar off, matches are summed in matchedCandy until they reach candyToMatch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SelbeRio.Visual;

public class SantaCandyGame : SelbeRio.Interface.MainGameScript
{
    public Transform bag;
    public Transform spawnPoint;
    public Transform[] bagPoints;
    public Transform[] bagUpPoints;
    public ParticleSystemCleaner starsFX;
    public CandyCrushElement[] candyElementPrefabs;

    public CandyCrushGame mainGame;

    public int candyToMatch = 350;
    [ReadOnly]
    public int matchedCandy = 0;
    public ScalingBar progressBar;
    public bool useProgressBar = true;

    void Start() {

        mainGame.MatchDone += candyMatchDone;
    }

    private void candyMatchDone(int type, int count, CandyCrushElement element) {
        Debug.Log(element.name);
        // Matches that arrive after the game has ended are ignored.
        if (gameIsDead)
            return;

        if (useProgressBar) {
            CandyCrushElement candyToThrow = getElement(element.name);
            if (candyToThrow == null) {
                Debug.LogError("No element found!");
            } else {
                Transform gift = Instantiate(candyToThrow.transform, spawnPoint.position, transform.rotation);
                // At 80 or more the gift moves to a bag-top point and stays there; below 80 it is
                // destroyed when it lands.
                if (progressBar.precentage >= 80) {
                    gift.DOMove(bagUpPoints[Random.Range(0, bagUpPoints.Length)].position, 1.5f);
                } else {
                    gift.DOMove(bagPoints[Random.Range(0, bagPoints.Length)].position, 1.5f).OnComplete(() => Destroy(gift.gameObject));
                }

                Instantiate(starsFX, bag.position, transform.rotation);
            }

            progressBar.precentage += count;


            if (progressBar.precentage >= 100) {
                DOTween.KillAll();
                // Clearing gameEnabled first makes sure Die starts only once, even if more matches
                // follow.
                if (mainGame.gameEnabled) {
                    mainGame.gameEnabled = false;
                    StartCoroutine(Die());
                }
            }
        } else {
            matchedCandy += count;

            if (matchedCandy >= candyToMatch && mainGame.gameEnabled) {
                mainGame.gameEnabled = false;
                StartCoroutine(Die());
            }
        }
    }

    IEnumerator Die() {
        yield return new WaitForEndOfFrame();
        die(1);
    }

    CandyCrushElement getElement(string name) {

        foreach (var item in candyElementPrefabs) {
            // Compares against the clone name Unity gives instances, so an element named
            // Candy(Clone) matches the prefab Candy.
            if (item.name+"(Clone)" == name) {
                return item;
            }
        }

        return null;
    }
}
