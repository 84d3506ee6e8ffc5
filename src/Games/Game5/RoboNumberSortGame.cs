/*
 * Runs a number-sequence game. Each level fills a row of bulbs with consecutive digits, hides one
 * or two of them, and sets answer bulbs to the hidden digits plus filler digits. The hidden bulbs
 * blink one at a time. A correct click moves an answer bulb onto the blinking slot, and DoGoodAnim
 * then advances to the next slot, while wrong clicks cost lives. Once every hidden slot is filled,
 * a star effect plays. Its completion handler counts the round and either ends the game or starts
 * a fade whose OUT event rebuilds the level through ShowLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SelbeRio;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using UnityEngine;
using Scripts.InterfaceCaiet4;

namespace Games.Game5
{
    public class RoboNumberSortGame : MainGameScript<RoboLightBulb>
    {
        public AudioClip goodFXClip;
        public AudioClip badFXClip;
        public ParticleSystemCleaner starsFX;
        public RoboLightBulb[] lightBulbs;
        public RoboLightBulb[] answerLightBulbs;
        public ObjectSequence robo;
        public int toAsk;
        [ReadOnly]
        public int asked = 0;

        public int[] numbers;

        /// <summary>
        /// Bulbs hidden in the current level, in the order they were drawn. The player must fill
        /// them in this order, and currentBlinkingBulb tracks the position.
        /// </summary>
        private List<RoboLightBulb> inactiveBulbs;

        private FadeScreen FSCreen;
        private bool canClick = true;
        /// <summary>
        /// Index into inactiveBulbs of the slot awaiting an answer. It runs past the end once the
        /// level is solved, and the star handler resets it to 0 before the next level is built.
        /// </summary>
        private int currentBlinkingBulb;

        private SoundManager sManager;
        private SoundClip GoodFXSoundClip;
        private SoundClip BadFXSoundClip;

        public LifeHUD lifeHUD;

        public void Start()
        {
            SoundManager.reset();

            sManager = SoundManager.getInstance();

            GoodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
            BadFXSoundClip = sManager.addSound(badFXClip, "SFX");


            FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
            FSCreen.FadeEvent += FSCreen_FadeEvent;
            foreach (var bulb in answerLightBulbs)
            {
                bulb.gameObject.AddComponent<RoboLightBulbMouseEvent>().MouseEvent +=OnAnswerLightBulbClick;
            }

            ShowLevel();
        }

        /// <summary>
        /// INVISIBLE ends a fade and reopens input. OUT fires while the screen is covered, so the
        /// answer bulbs are returned by their ObjectResetter (undoing Move) and the next level is
        /// built out of sight.
        /// </summary>
        private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
        {
            if(state == FadeState.INVISIBLE)
            {
                canClick = true;
            }
            else if (state == FadeState.OUT)
            {
                foreach (var bulb in answerLightBulbs)
                {
                    var resetter = bulb.GetComponent<ObjectResetter>();
                    resetter.DoReset();
                }

                ResetRobo();
                ShowLevel();
            }
        }

        private void OnAnswerLightBulbClick(RoboLightBulb target, MouseEventType type)
        {
            if(type == MouseEventType.CLICK && canClick)
            {
                // Correctness is judged by the digit each bulb displays, its Number child index,
                // rather than by which object was clicked.
                if (target.Number.CurrentChildIndex == inactiveBulbs[currentBlinkingBulb].Number.CurrentChildIndex)
                {
                    Debug.Log("GOOD!");
                    robo.setCurrentChildIndex(1);
                    GoodFXSoundClip.Play();
                    target.Move(inactiveBulbs[currentBlinkingBulb].transform);

                    currentBlinkingBulb++;

                    if (currentBlinkingBulb >= inactiveBulbs.Count)
                    {
                        canClick = false;
                    }

                    StartCoroutine(DoGoodAnim());

                    RegisterAnswer(true, target);
                    // Input stays closed after a correct answer; DoGoodAnim reopens it only if
                    // another hidden slot remains.
                    canClick = false;
                }
                else if(IsUniqueBadAnswer(target))
                {
                    // Only a wrong bulb not already counted by IsUniqueBadAnswer costs a life.
                    // While lives remain, the robot shows frame 2 and returns to idle one second
                    // later, and CancelInvoke restarts that delay on repeated mistakes. Losing the
                    // last life closes input and ends the game with die(0).
                    if (lifeHUD.decreaseLifes() > 0)
                    {
                        BadFXSoundClip.Play();
                        Debug.Log("BAD!");
                        robo.setCurrentChildIndex(2);
                        CancelInvoke("ResetRobo");
                        Invoke("ResetRobo", 1);
                        RegisterAnswer(false, target);
                    }
                    else
                    {
                        canClick = false;
                        die(0);
                    }
                }
            }
        }

        private void ResetRobo()
        {
            robo.setCurrentChildIndex(0);
        }

        /// <summary>
        /// Runs half a second after a correct answer. currentBlinkingBulb has already been
        /// advanced, so index currentBlinkingBulb - 1 is the slot just answered; it stops blinking
        /// and is shown with its digit.
        /// </summary>
        IEnumerator DoGoodAnim()
        {
            yield return new WaitForSeconds(0.5f);
            inactiveBulbs[currentBlinkingBulb - 1].StopBlink();
            inactiveBulbs[currentBlinkingBulb - 1].Show();
            // With two hidden slots, the first answer makes the next slot blink and reopens input,
            // and the second answer finishes the level. With one hidden slot the level finishes at
            // once. Finishing plays the stars, and the game continues in their completion handler.
            if (inactiveBulbs.Count > 1)
            {
                if (currentBlinkingBulb >= inactiveBulbs.Count)
                {
                    Debug.Log("Match done!");
                    Instantiate(starsFX, Vector3.zero, transform.rotation).ParticleSystemDone += RoboNumberSortGame_ParticleSystemDone;
                    yield break;
                }
                RegisterQuestion(false);
                inactiveBulbs[currentBlinkingBulb].Blink();
                canClick = true;
            }
            else
            {
                Debug.Log("Match done!");
                Instantiate(starsFX, Vector3.zero, transform.rotation).ParticleSystemDone += RoboNumberSortGame_ParticleSystemDone;
            }
        }

        /// <summary>
        /// Called once per finished star effect. Example: with toAsk 5, the fifth solved level
        /// makes asked 5 and calls die(1). Earlier levels reset the slot index and fade, and the
        /// fade's OUT event calls ShowLevel.
        /// </summary>
        private void RoboNumberSortGame_ParticleSystemDone(ParticleSystemEvent target)
        {
            asked++;
            if (asked >= toAsk)
            {
                die(1);
                Debug.Log("END GAME!");
            }
            else
            {
                currentBlinkingBulb = 0;
                FSCreen.FadeInOut(0.7f, 0.5f);
            }
        }

        public void ShowLevel()
        {
            canClick = true;
            RegisterQuestion(false);

            numbers = GenerateNumbers();

            inactiveBulbs = new List<RoboLightBulb>();

            // One hidden slot for the first two levels (asked 0 and 1), two slots from then on.
            int toGuess = asked < 2 ? 1 : 2;

            Randomizer random = new Randomizer(lightBulbs, false);

            for (int i = 0; i < lightBulbs.Length; i++)
            {
                lightBulbs[i].gameObject.SetActive(true);
                lightBulbs[i].Show();
                lightBulbs[i].StopBlink();
                lightBulbs[i].Number.CurrentChildIndex =(uint)numbers[i];
            }

            // The answer bulbs are shuffled and then filled in list order, so the correct digits
            // land on random answer positions.
            ArrayUtils.randomize<RoboLightBulb>(ref answerLightBulbs);

            // Three answer values, where -1 means not yet chosen, and the first toGuess entries
            // get the hidden digits. answerLightBulbs is indexed into this list, so it can hold at
            // most three bulbs.
            List<int> results = new List<int> {-1,-1,-1};
            for (int i = 0; i < toGuess; i++)
            {
                // Hides a randomly drawn bulb. getLastBlock is read back as the index just drawn,
                // so that same bulb becomes a hidden slot and its digit a correct answer.
                lightBulbs[random.getRandom(false)].Hide(false);
                inactiveBulbs.Add(lightBulbs[random.randomRule.getLastBlock()]);
                results[i] = (int)lightBulbs[random.randomRule.getLastBlock()].Number.CurrentChildIndex;
            }

            // Remaining -1 entries get filler digits from bulbs still visible whose digit is not
            // yet listed. Example: for row 3,4,5,6,7 with 5 hidden, results 5,-1,-1 become 5,3,-1
            // and then 5,3,4.
            for (int i = 0; i < results.Count; i++)
            {
                if(results[i] == -1)
                {
                    int freeNumber = (int) lightBulbs.Where(temp => !temp.isHidden && !results.Contains((int) temp.Number.CurrentChildIndex)).FirstOrDefault().Number.CurrentChildIndex;
                    results[i] = freeNumber;
                }
            }

            for (int i = 0; i < answerLightBulbs.Length; i++)
            {
                answerLightBulbs[i].gameObject.SetActive(true);
                answerLightBulbs[i].Show();
                answerLightBulbs[i].Number.setCurrentChildIndex(results[i]);
            }

            // currentBlinkingBulb is 0 here, both on the first level and after the star handler's
            // reset, so the first hidden slot blinks.
            inactiveBulbs[currentBlinkingBulb].Blink();
        }

        /// <summary>
        /// Builds consecutive digits, one per bulb. A coin flip picks either an ascending run from
        /// a start drawn by Randomizer(0, 4) or a descending run from a start drawn by
        /// Randomizer(5, 8). Example with five bulbs: ascending from 3 gives 3,4,5,6,7, and
        /// descending from 8 gives 8,7,6,5,4.
        /// </summary>
        int[] GenerateNumbers()
        {
            int[] toReturn = new int[lightBulbs.Length];

            Randomizer randomMostLeft = new Randomizer(0, 4, false);
            Randomizer randomMostRight = new Randomizer(5, 8, false);

            bool toGoLeft = UnityEngine.Random.value > .5f;

            

            int firstValue = toGoLeft ? randomMostLeft.getRandom(false): randomMostRight.getRandom(false);

            for (int i = 0; i < lightBulbs.Length; i++)
            {
                toReturn[i] = toGoLeft ? firstValue +(i + 0) : firstValue -(i + 0);
            }

            return toReturn;
        }
    }
}
