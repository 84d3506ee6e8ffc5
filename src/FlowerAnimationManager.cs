/*
 * Drives a flower Animator from the summed level of all bars. Awake records the starting total and
 * splits it into four descending thresholds. Each frame, Update finds which threshold band the
 * current total falls in. A one-step move plays a b or g clip. A jump of more than one step plays
 * b4, stops further updates and raises OnBadGameEvent once that clip's length has passed.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using SelbeRio.Visual;

public class FlowerAnimationManager : MonoBehaviour {

    public event UnityAction OnBadGameEvent;

    public Animator FlowerAnim;
    public ScalingBar[] AllBars;
    public float currentValue;
    [ReadOnly]
    public int actualAnimationIndex = 1;
    string[] allAnimations = { "b1", "g1", "b2", "g2", "b3", "g3", "b4", "g4" };
    [ReadOnly]
    public List<int> ThresholdList = new List<int>();
    [ReadOnly]
    public float intitialTotalValue;
    [ReadOnly]
    public float nextDownThresholdValue;
    [ReadOnly]
    public float nextUpThresholdValue;
    [ReadOnly]
    public int stateIndex;
    public bool state = true;
    private bool gameIsDead = false;

    string animString = string.Empty;

    void Awake() {
        intitialTotalValue = GetCount();
        // For example, a starting total of 400 gives a step of 100 and thresholds 300, 200, 100
        // and 0 + 5 = 5.
        ThresholdList = GetThresholds((int)intitialTotalValue, allAnimations.Length / 2);
       
    }

    void Update() {

        if (gameIsDead)
            return;

        currentValue = Mathf.RoundToInt(GetCount());
        int currentThresholdIndex = GetCurrentThresholdIndex();
        bool needToUpdateAnimation = false;

        // stateIndex starts at 0. A positive difference means the total rose into a lower index,
        // and a negative one means it fell.
        int toCheck = stateIndex - currentThresholdIndex;

        if (toCheck != 0) {
            
            if (Mathf.Abs(toCheck) != 1) {
                FlowerAnim.Play("b4", 0);
                // Update(0) applies the Play immediately, so the state info reports b4's length
                // rather than the previous clip's.
                FlowerAnim.Update(0);
                gameIsDead = true;
                StartCoroutine(WaitUntilFinishLastAnimation(FlowerAnim.GetCurrentAnimatorStateInfo(0).length));
                return;
            }
            else {
                needToUpdateAnimation = true;
                // A difference of -1 means the total fell one band, which plays the b clip; +1
                // plays the g clip.
                if (stateIndex - currentThresholdIndex == -1) {
                    stateIndex = currentThresholdIndex;
                    state = true;
                }
                else {
                    stateIndex = currentThresholdIndex;
                    state = false;
                }


            }

        }

        if (needToUpdateAnimation) {

            // Index 0 is shown with clip number 1, because the clip names start at 1.
            if (stateIndex == 0)
                stateIndex = 1;

            animString = (state ? ("b") : ("g")) + stateIndex;
            FlowerAnim.Play(animString, 0);
        }
    }

    IEnumerator WaitUntilFinishLastAnimation(float animationLenght) {
        yield return new WaitForSeconds(animationLenght);
        if (OnBadGameEvent != null)
            OnBadGameEvent();
    }

    List<int> GetThresholds(int value, int threshold) {
        List<int> thresholds = new List<int>();
        int step = value / threshold;

        for (int i = 1; i <= threshold; i++) {
            thresholds.Add(value - ((step * i)) + ((i == threshold) ? 5 : 0));
        }
        return thresholds;
    }

    float GetCount() {
        float count = 0;
        for (int i = 0; i < AllBars.Length; i++) {
            count += AllBars[i].precentage;
        }
        return count;
    }

    /// <summary>
    /// Scans from the highest threshold and returns the first one the rounded total meets; it
    /// returns -1 below the last one, so dropping from index 3 counts as a jump of 4.
    /// </summary>
    int GetCurrentThresholdIndex() {
        for (int i = 0; i < ThresholdList.Count; i++) {
            if (currentValue >= ThresholdList[i])
                return i;
        }
        return -1;
    }
}
