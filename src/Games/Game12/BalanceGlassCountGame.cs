using UnityEngine;
using UnityEngine.UI;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Events;
using SelbeRio.Visual.FadeScreen;
using SelbeRio.Common;
using Scripts.InterfaceCaiet4;
using MathUtil;

namespace Games.Game12 {
    public class BalanceGlassCountGame : MainGameScript<int> {

        #region Inspector settings
        /* AUDIO */
        public AudioClip goodFXClip;
        public AudioClip badFXClip;
        /* PARTICLE */
        public ParticleSystemCleaner starsFX;
        public GameObject checkButton;
        public Balance balance;
        public GameObject[] glasses;
        public int toAsk;
        [ReadOnly]
        public int asked = 0;
        public LifeHUD lifeHUD;
        #endregion

        #region Fields
        Randomizer balanceGlassCountRandom;
        FadeScreen FSCreen;
        private bool canClick = true; //Used for blocking the clicks
        public QuestionType questionType = QuestionType.ANGLE_LEFT; //The current question type
        Randomizer questionRandom;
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
            //Initialising the glass count Randomizer
            balanceGlassCountRandom = new Randomizer(4, balance.leftGlasses.Length, false);
            //Add click events on each glass
            foreach (GameObject glass in glasses) {
                glass.AddComponent<MouseEventSystem>().MouseEvent += OnGlassClick;
            }
            //Initialising the FadeScreen
            FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
            FSCreen.FadeEvent += FSCreen_FadeEvent; //Fade Event for reseting things
            //Add click event on the balance for check
            balance.OnGlassReturn += Balance_OnGlassReturn; //Reset the glass count
            checkButton.AddComponent<MouseEventSystem>().MouseEvent += DoCheck;
            //Choose randomly to ask
            questionRandom = new Randomizer(0, 2, true);
            //First ask
            Ask();
        }

        /* Let the user check because the balance is balanced;
        * The button for check */
        public void Update() {
            checkButton.SetActive(balance.canCheck);
        }
        #endregion

        #region Fade Event Delegate
        private void FSCreen_FadeEvent(FadeScreen target, FadeState state) {
            if (state == FadeState.INVISIBLE) {
                canClick = true;
                balance.canClick = true;
            }
            else if (state == FadeState.VISIBLE) {
                foreach (GameObject glass in glasses) {
                    glass.SetActive(true);
                }
                balance.ResetBalance();
                Ask();
            }
        }
        #endregion

        #region Public methods
        /* Asking the user based on a random question type */
        public void Ask() {
            //Que validation rule for memorandum
            RegisterQuestion(false);

            //If the random glass count validation rule does not have numbers left, reset it
            if (!balanceGlassCountRandom.randomRule.hasNumbersLeft()) {
                balanceGlassCountRandom.randomRule.Reset();
            }
            //Randomize questionType
            questionType = (QuestionType)questionRandom.getRandom(false);
            //Randomize glass count
            int glassCount = balanceGlassCountRandom.getRandom(false);
            switch (questionType) {
                case QuestionType.ANGLE_LEFT:
                    balance.SetLeftGlassesCount(glassCount);
                    balance.SetRightGlassesCount(0);
                    break;

                case QuestionType.ANGLE_RIGHT:
                    int leftValue = new Randomizer(4, 5, false).getRandom(false);
                    int rightValue = 6;
                    balance.SetLeftGlassesCount(leftValue);
                    balance.SetRightGlassesCount(rightValue);
                    break;

                case QuestionType.EQUILIBRIUM:
                    balance.SetLeftGlassesCount(glassCount);
                    balance.SetRightGlassesCount(glassCount);
                    break;
            }
            //Let the balance configure
            balance.Configure(questionType);
        }
        #endregion

        #region Events Delegate
        /* Handle the check, if the user is not right? */
        private void DoCheck(GameObject target, MouseEventType type) {
            if (type == MouseEventType.MOUSE_CLICK) {
                if (canClick) {
                    if (balance.balanced) {
                        RegisterAnswer(true, balance.rightMass);
                        Debug.Log("GOOD");
                        GoodFXSoundClip.Play();
                        balance.canClick = false;
                        canClick = false;
                        Object.Instantiate<ParticleSystemCleaner>(starsFX, Vector3.zero, transform.rotation).ParticleSystemDone += BalanceGlassCountGame_ParticleSystemDone;
                    }
                    else {
                        if(IsUniqueBadAnswer(balance.rightMass))
                        if (lifeHUD.decreaseLifes() > 0) {
                            RegisterAnswer(false, balance.rightMass);
                            BadFXSoundClip.Play();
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
        #endregion

        #region Particle System Delegate
        void BalanceGlassCountGame_ParticleSystemDone(ParticleSystemEvent target) {
            asked++;
            if (asked >= toAsk) {
                die(1);
                Debug.Log("END GAME!");
                return;
            }
            FSCreen.FadeInOut(0.7f, 0.5f);
        }
        #endregion

        #region Helper methods

        /* When button return was clicked, the return fruit GameObject from balance becomes available again */
        void Balance_OnGlassReturn() {
            findInactiveGlass().SetActive(true);
        }

        /* Helper function finds the first inactive Game object on right side of the balance */
        GameObject findInactiveGlass() {
            foreach (GameObject glass in glasses) {
                if (!glass.activeSelf) {
                    return glass;
                }
            }
            return null;
        }

        /* On glass click function, add the glass to the balance */
        void OnGlassClick(GameObject target, MouseEventType type) {
            if (type == MouseEventType.MOUSE_CLICK) {
                if (canClick) {
                    balance.AddRightGlass();
                    target.SetActive(false); //Remove the glass
                }
            }
        }
        #endregion
    }
}
