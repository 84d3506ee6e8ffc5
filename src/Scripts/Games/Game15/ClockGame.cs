/*
 * Asks the player to match an analog clock to a digital one. Each round turns the hour hand to a
 * random hour and shows that hour plus two nearby ones, shuffled, on the digital clocks. Clicking
 * the clock with the matching hour spawns stars. When they finish, a fade plays and the next
 * question follows, until toAsk rounds have been asked and the game is won. Wrong clocks can cost
 * a life, and losing the last one ends the game. ClockMouseEvent delivers each click as the Clock
 * itself.
 */
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using Scripts.InterfaceCaiet3;
using System.Collections;
using UnityEngine;

namespace Scripts.Games.Game15
{
    /// <summary>
    /// A digital clock; the child index of its hour sequence is the hour it shows.
    /// </summary>
    public class Clock : MonoBehaviour
    {
        public ObjectSequence hour;
    }

    public class ClockGame : MainGameScript<uint>
    {
        Randomizer hourRandom = new Randomizer(1, 9);

        public int toAsk = 6;
        public LifeHUD lifeHUD;
        public ParticleSystemCleaner starFX;
        public AudioClip goodFXClip;
        public AudioClip badFXClip;
        public Transform hourHand;
        public Clock[] digitalClock;
        [ReadOnly]
        public int asked = 0;
        public ObjectSequence bubuMouth;
        #region Private Fields
        private bool canClick;
        private int currentHour;
        private FadeScreen fScreen;
        private SoundClip goodFXSoundClip;
        private SoundClip badFXSoundClip;
        #endregion

        private void Start()
        {
            SoundManager.reset();
            goodFXSoundClip = SoundManager.getInstance().addSound(goodFXClip, "SFX");
            badFXSoundClip = SoundManager.getInstance().addSound(badFXClip, "SFX");
            this.fScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");

            this.AskQuestion();

            foreach (Clock clock in this.digitalClock)
            {
                clock.gameObject.GetOrAddComponent<ClockMouseEvent>().MouseEvent += this.ClockGame_MouseEvent;
            }
        }

        private void ClockGame_MouseEvent(Clock target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK && this.canClick == true)
            {
                if (target.hour.CurrentChildIndex == this.currentHour)
                {
                    this.RegisterAnswer(true, target.hour.CurrentChildIndex);
                    this.canClick = false;
                    Debug.Log("Good click");
                    this.goodFXSoundClip.Play();
                    // Stars spawn at the world origin. The next question waits for
                    // ParticleSystemDone rather than a fixed delay.
                    Instantiate(this.starFX, Vector3.zero, this.transform.rotation).ParticleSystemDone += this.ClockGame_ParticleSystemDone;
                }
                else
                {
                    if (this.IsUniqueBadAnswer(target.hour.CurrentChildIndex))
                    {
                        if (this.lifeHUD.decreaseLifes() > 0)
                        {
                            this.RegisterAnswer(false, target.hour.CurrentChildIndex);
                            this.bubuMouth.setCurrentChildIndex(2);
                            Debug.Log("Bad click");
                        } else
                        {
                            this.die(LOSE);
                        }
                        // The bad sound plays on every counted wrong answer, including the one
                        // that ends the game.
                        this.badFXSoundClip.Play();
                    }
                }
            }
        }

        private void ClockGame_ParticleSystemDone(ParticleSystemEvent target)
        {
            StartCoroutine(this.doGoodAnim());
        }

        private IEnumerator doGoodAnim()
        {
            this.bubuMouth.setCurrentChildIndex(1);
            fScreen.FadeInOut(.5f, .5f);
            yield return new WaitForSeconds(.5f);

            // AskQuestion raises asked, so with toAsk 6 the game is won after the sixth correct
            // answer.
            if (this.asked >= this.toAsk)
            {
                this.fScreen.KillFade(FadeState.VISIBLE, false);
                this.die(WIN);
            }
            else
            {
                this.AskQuestion();
            }
        }

        private void AskQuestion()
        {
            this.bubuMouth.setCurrentChildIndex(0);
            this.currentHour = this.hourRandom.getRandom();
            // Each hour is 30 degrees, and a negative z angle turns clockwise, so hour 3 gives
            // -90.
            this.hourHand.eulerAngles = new Vector3(0, 0, -this.currentHour * 30);
            this.canClick = true;

            int[] randomHours = new int[3];
            randomHours[0] = this.currentHour;

            // The distractors are the neighbors on either side. At an end, the missing neighbor is
            // replaced by the hour two steps away, so hour 1 offers 1, 3, 2 and hour 9 offers 9,
            // 8, 7, all distinct.
            if (this.currentHour > 1)
            {
                randomHours[1] = this.currentHour - 1;
            } else
            {
                randomHours[1] = this.currentHour + 2;
            }

            if (this.currentHour < 9)
            {
                randomHours[2] = this.currentHour + 1;
            } else
            {
                randomHours[2] = this.currentHour - 2;
            }

            // Shuffling hides which clock holds the answer; clock i shows randomHours[i].
            ArrayUtils.randomize(ref randomHours);

            for (int i = 0; i < digitalClock.Length; i++)
            {
                this.digitalClock[i].hour.setCurrentChildIndex(randomHours[i]);
            }

            this.asked += 1;
            this.RegisterQuestion(false);
        }
    }

    public class ClockMouseEvent : GenericMouseEvent<Clock> { }
}
