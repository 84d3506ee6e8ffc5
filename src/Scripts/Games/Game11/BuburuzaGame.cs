/*
 * Runs a make-eight counting game: each question gives the top ladybug a random number of dots,
 * the player sets the bottom ladybug's dots with the plus and minus buttons, and the check button
 * compares the total with eight. A correct total plays a reward, fades and asks again until toAsk
 * questions are done; wrong totals cost lives until the game is lost. canClick gates all three
 * buttons between these phases.
 */
using SelbeRio.GameUtil;
using Scripts.InterfaceCaiet3;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelbeRio.Events;
using SelbeRio.Visual.FadeScreen;
using SelbeRio.Visual;
using SelbeRio.Sound;

namespace Scripts.Games.Game11
{
    public class BuburuzaGame : MainGameScript<int>
    {
        public LifeHUD lifeHUD;

        public AudioClip goodFXClip;
        public AudioClip badFXClip;
        public AudioClip clickFXClip;


        public Buburuza topBuburuza;
        public Buburuza bottomBuburuza;

        public ObjectSequence topNumber;
        public ObjectSequence bottomNumber;

        public GameObject addButton;
        public GameObject minusButton;
        public GameObject checkButton;

        public ParticleSystemCleaner goodEffect;

        private FadeScreen fScreen;

        public int toAsk = 5;
        /// <summary>
        /// Raised by each AskQuestion call; with toAsk at 5, asked is 5 after the fifth correct
        /// answer and doGoodAnim ends the game with WIN.
        /// </summary>
        [ReadOnly]
        public int asked = 0;

        private Randomizer nrRandom;


        /// <summary>
        /// Set true by AskQuestion and false after a correct check or on losing, so clicks during
        /// the reward animation are ignored.
        /// </summary>
        private bool canClick;

        private SoundManager sManager;
        private SoundClip goodFXSoundClip;
        private SoundClip badFXSoundClip;
        private SoundClip clickFXSoundClip;

        // Use this for initialization
        void Start()
        {
            // mandatory...
            SoundManager.reset();
            sManager = SoundManager.getInstance();

            goodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
            badFXSoundClip = sManager.addSound(badFXClip, "SFX");
            clickFXSoundClip = sManager.addSound(clickFXClip, "SFX");

            fScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");

            // Supplies the top ladybug's dot count; the bottom one must then hold eight minus that
            // number.
            nrRandom = new Randomizer(1, 7, false);

            AskQuestion();


            addButton.AddComponent<MouseEventSystem>().MouseEvent += addClick;
            minusButton.AddComponent<MouseEventSystem>().MouseEvent += minusClick;

            checkButton.AddComponent<MouseEventSystem>().MouseEvent += doCheckButton;
        }

        /// <summary>
        /// Checks whether both ladybugs together hold eight dots
        /// </summary>
        private void doCheckButton(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.MOUSE_DOWN)
            {
                if (canClick)
                {
                    // Example: top 3 and bottom 5 give 8, a good answer; top 3 and bottom 4 give
                    // 7, a wrong one.
                    int answer = topBuburuza.DotCount + bottomBuburuza.DotCount;
                    if (answer == 8)
                    {
                        Debug.Log("Good answer");
                        goodFXSoundClip.Play();
                        canClick = false;
                        RegisterAnswer(true, answer);
                        StartCoroutine(doGoodAnim());
                    }
                    else if (IsUniqueBadAnswer(answer))
                    {
                        // Reached only when IsUniqueBadAnswer accepts the wrong sum; otherwise the
                        // click is ignored. decreaseLifes returns the lives left, and at zero the
                        // game is lost instead of recording the answer.
                        if (lifeHUD.decreaseLifes() > 0)
                        {
                            Debug.Log("bad answer");
                            RegisterAnswer(false, answer);
                            badFXSoundClip.Play();
                        }
                        else
                        {
                            canClick = false;
                            Debug.Log("end game bad");
                            die(LOSE);
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Plays the reward effect, then asks the next question or ends the game
        /// </summary>
        private IEnumerator doGoodAnim()
        {
            Instantiate(goodEffect);
            // Gives the effect a second, then waits out 0.7 s of the fade, the same length passed
            // to FadeInOut, before swapping the question or ending.
            yield return new WaitForSeconds(1f);
            fScreen.FadeInOut(0.7f, 0.5f);
            yield return new WaitForSeconds(0.7f);
            if (asked < toAsk)
            {
                AskQuestion();
            }
            else
            {
                fScreen.KillFade(FadeState.VISIBLE, false);
                Debug.Log("end game good");
                die(WIN);
            }
        }

        private void addClick(GameObject target, MouseEventType type)
        {

            if (type == MouseEventType.MOUSE_DOWN)
            {
                if (canClick)
                {
                    doBuburuzaChange(1);
                }
            }
        }

        private void minusClick(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.MOUSE_DOWN)
            {
                if (canClick)
                {
                doBuburuzaChange(-1);
                }
            }
        }

        /// <summary>
        /// Changes the dots of the bottom ladybug by the given value
        /// </summary>
        private void doBuburuzaChange(int value)
        {
            // Keeps the bottom count within 0 to 7: at 7 a plus click would reach 8 and is
            // skipped, at 0 a minus click is skipped.
            if ((bottomBuburuza.DotCount + value >= 0) && (bottomBuburuza.DotCount + value < 8))
                bottomBuburuza.DotCount += value;

            bottomNumber.setCurrentChildIndex(bottomBuburuza.DotCount);
            // Hides minus at 0 and plus at 7, so the buttons match the limits above.
            minusButton.SetActive(bottomBuburuza.DotCount > 0);
            addButton.SetActive(bottomBuburuza.DotCount < 7);



            Debug.Log("Enter");
            sManager.CleanUp();
            clickFXSoundClip.Play();
        }


        /// <summary>
        /// Shows a new random top ladybug and resets the bottom one
        /// </summary>
        private void AskQuestion()
        {
            topBuburuza.DotCount = nrRandom.getRandom(false);
            // Each question resets the bottom ladybug, its number and the buttons to the zero
            // state: plus shown, minus hidden.
            bottomBuburuza.DotCount = 0;

            topNumber.setCurrentChildIndex(topBuburuza.DotCount);
            bottomNumber.setCurrentChildIndex(0);

            canClick = true;

            addButton.SetActive(true);
            minusButton.SetActive(false);

            // Logs the expected bottom count, e.g. a top of 3 expects 5.
            Debug.Log("Answer is:" + (8 - topBuburuza.DotCount));
            asked++;

            RegisterQuestion(false);
        }
    }
}
