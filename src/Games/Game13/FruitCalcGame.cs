/*
 * Runs a round-based quiz in which a fruit calc is shown and the player picks its result from
 * answer buttons. LoadLevel hides every calc, picks one, shows it and fills the buttons with the
 * result plus nearby numbers in shuffled order. A right pick blocks clicks and spawns stars, and
 * when their particles finish the round counter advances and a fade either ends the game or
 * reloads the level while the screen is covered. Wrong picks cost a life, and the last life ends
 * the game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Events;
using SelbeRio.Visual.FadeScreen;
using Scripts.InterfaceCaiet4;
using MathUtil;
using SelbeRio.Common;
using DG.Tweening;

namespace Games.Game13 {
    /* Check other user result */
    public class FruitCalcGame : MainGameScript<ObjectSequence> {

        #region Inspector settings
        /* AUDIO */
        public AudioClip goodFXClip;
        public AudioClip badFXClip;
        /* PARTICLE */
        public ParticleSystemCleaner starsFX;
        /* other references */
        public Blinker blinker;
        public ObjectSequence[] AnswerButtons;
        public int toAsk; //How many questions to ask
        [ReadOnly]
        public int asked = 0; //How many are asked
        public FruitCalc[] fruitCalcs;
        public LifeHUD lifeHUD;
        #endregion

        #region Fields
        Randomizer calcRandom;
        FruitCalc currentCalc;
        FadeScreen FSCreen;
        private bool canClick = true; //Used for blocking the clicks
        private SoundManager sManager; //Audio layers manager
        private SoundClip GoodFXSoundClip; //The good FX sound
        private SoundClip BadFXSoundClip; //The bad FX sound
        #endregion

        #region MonoBehaviour implementation
        // Use this for initialization
        public void Start() {
            //Audio initialising
            SoundManager.reset();
            sManager = SoundManager.getInstance();
            GoodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
            BadFXSoundClip = sManager.addSound(badFXClip, "SFX");
            /* randomizer init */
            calcRandom = new Randomizer(0, 1, true);
            /* events add */
            foreach (ObjectSequence btn in AnswerButtons) {
                // A button's current child index is the number it offers, which
                // OnAnswerButtonClick compares with the calc's result.
                btn.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnAnswerButtonClick;
            }
            /* start screen */
            FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
            FSCreen.FadeEvent += FSCreen_FadeEvent;

            LoadLevel(); //Ask the question
        }
        #endregion

        #region Fade Event Delegate
        /// <summary>
        /// Fired by FadeInOut from the particle handler: when the cover is fully visible, the
        /// scene's ObjectResetter components are reset and the next level is loaded, so the swap
        /// stays hidden; clicks and the blinker come back only once the cover is gone again.
        /// </summary>
        private void FSCreen_FadeEvent(FadeScreen target, FadeState state) {
            if (state == FadeState.INVISIBLE) {
                canClick = true;
                blinker.gameObject.SetActive(true);
            }
            else if (state == FadeState.VISIBLE) {
                ObjectResetter[] resetters = FindObjectsOfType<ObjectResetter>();
                foreach (ObjectResetter reset in resetters) {
                    reset.DoReset();
                }
                LoadLevel();
            }
        }
        #endregion

        #region Events Delegate
        private void OnAnswerButtonClick(ObjectSequence target, MouseEventType type) {
            if (type == MouseEventType.MOUSE_CLICK) {
                if (canClick) {
                    //Made the result visible
                    currentCalc.resultTerm.gameObject.SetActive(true);
                    // The clicked number is written into the result slot before it is judged; the
                    // wrong branch hides it again when a life is lost.
                    currentCalc.resultTerm.CurrentChildIndex = target.CurrentChildIndex;
                    if (target.CurrentChildIndex == currentCalc.calc.getResult()) {
                        // Clicks stay blocked until the next fade turns invisible, so the same
                        // right answer cannot count twice while the stars play.
                        canClick = false;
                        Object.Instantiate<ParticleSystemCleaner>(starsFX, Vector3.zero, transform.rotation).ParticleSystemDone += FruitCalcGame_ParticleSystemDone;
                        Debug.Log("GOOD!");
                        currentCalc.ShowResult();
                        GoodFXSoundClip.Play();
                        blinker.gameObject.SetActive(false);
                        foreach (ObjectSequence answer in AnswerButtons) {
                            if (answer != target) {
                                // The other buttons slide down to y -7 over 0.25 s, leaving only
                                // the right answer in place.
                                answer.transform.DOMoveY(-7f, 0.25f).SetEase(Ease.OutExpo);
                            }
                        }
                        RegisterAnswer(true, target);
                    }
                    else {
                        // Only a pick that IsUniqueBadAnswer accepts costs a life; otherwise the
                        // click changes nothing but the shown result.
                        if (IsUniqueBadAnswer(target)) {
                            // When decreaseLifes returns more than zero, the wrong button slides
                            // away and play goes on; otherwise input is blocked and die(0) ends
                            // the game.
                            if (lifeHUD.decreaseLifes() > 0) {
                                RegisterAnswer(false, target);
                                BadFXSoundClip.Play(); //Fail sound
                                currentCalc.resultTerm.gameObject.SetActive(false);
                                target.transform.DOMoveY(-7f, 0.25f).SetEase(Ease.OutExpo);
                                Debug.Log("BAD!");
                            }
                            else {
                                canClick = false;
                                die(0);
                            }
                        }
                    }

                }
            }
        }
        #endregion

        #region Particle System Delegate
        void FruitCalcGame_ParticleSystemDone(ParticleSystemEvent target) {
            // asked counts solved rounds; with toAsk 5, the fifth right answer calls die(1)
            // instead of fading to a sixth level.
            asked++;
            if (asked >= toAsk) {
                Debug.Log("END GAME!");
                die(1);
                return;
            }
            FSCreen.FadeInOut(0.7f, 0.5f);
        }
        #endregion

        #region Level
        /* Loads all the required elements */
        public void LoadLevel() {
            RegisterQuestion(false);

            //Hide all
            foreach (FruitCalc calc in fruitCalcs) {
                calc.Hide();
            }
            //Prepare the calc
            int calcIndex = calcRandom.getRandom(false);
            this.currentCalc = this.fruitCalcs[calcIndex];
            this.currentCalc.ShowCalc();
            
            //prepare close numbers
            List<int> close_numbs = SimpleCalcGenerator.GenerateCloseNumbers(this.currentCalc.calc.getResult(), new NumberRange(1, 9), 2);
            //Add result number
            close_numbs.Add(currentCalc.calc.getResult());
            //Randomize close numbers
            ArrayUtils.randomizeList<int>(ref close_numbs);
            //Assign the shuffled numbers to the answer buttons
            int index = 0;
            // Buttons take list entries in order, so the list must hold at least as many numbers
            // as there are AnswerButtons.
            foreach (ObjectSequence button in AnswerButtons) {
                button.setCurrentChildIndex(close_numbs[index]); //Assign the close number
                index++;
            }
        }
        #endregion
    }
}
