/*
 * Asks the player to find the letter N in spoken words. Each round picks a random word, shows the
 * image with the same index and plays the voice clip found under that image's name. Every letter
 * of every word is clickable, and N starts invisible. Clicking N fades it in, waits, and asks
 * again until toAsk rounds are done. Other letters can cost a life through the base class's
 * bad-answer check. canClick locks input from a correct answer until the next question.
 */
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using Scripts.InterfaceCaiet3;
using System.Collections;
using UnityEngine;

namespace Scripts.Games.Game11
{
    public class LetterNGame : MainGameScript<GameObject>
    {
        /// <summary>
        /// Number of rounds. asked counts the rounds shown so far, including the current one.
        /// </summary>
        public int toAsk = 8;
        public LifeHUD lifeHUD;
        public GameObject relistenButton;
        public AudioClip[] imageClips;
        public AudioClip goodFXClip;
        public AudioClip badFXClip;
        [ReadOnly]
        public int asked = 0;
        public ObjectSequence images;
        public ObjectSequence words;
        private bool canClick;
        private Randomizer wordRandom;
        SoundManager sManager;
        SoundClip goodFXSoundClip;
        SoundClip badFXSoundClip;

        void Start()
        {
            SoundManager.reset();

            sManager = SoundManager.getInstance();
            sManager.addSounds(imageClips, "VOICE");
            goodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
            badFXSoundClip = sManager.addSound(badFXClip, "SFX");

            // White with zero alpha, so each N stays hidden until doGoodAnim fades it to opaque
            // white.
            var transparent = Color.white;
            transparent.a = 0.0f;

            // AskQuestion uses one index for both words and images, so the two sequences must list
            // their children in matching order.
            this.wordRandom = new Randomizer(words.children);

            foreach (GameObject word in words.children)
            {
                foreach (Transform letter in word.transform)
                {
                    letter.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += this.doLetterClick;
                }

                word.transform.Find("N").GetComponent<SpriteRenderer>().color = transparent;
            }

            relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

            this.AskQuestion();
        }

        private void DoRelisten(GameObject target, MouseEventType type)
        {
            // Replays the current image's voice clip only if that clip is not already playing, so
            // repeated clicks do not overlap it.
            if (type == MouseEventType.CLICK
                && !SoundManager
                    .getInstance()
                    .IsPlaying(
                        SoundManager
                            .getInstance()
                                .getLayerByName("VOICE")
                                    .getSoundByName(images.CurrentChild.name)
                    ))
            {
                SoundManager
                    .getInstance()
                    .Play(
                        SoundManager
                            .getInstance()
                                .getLayerByName("VOICE")
                                    .getSoundByName(images.CurrentChild.name)
                    );
            }
        }

        private void doLetterClick(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK && this.canClick == true)
            {
                if (target.name == "N")
                {
                    this.goodFXSoundClip.Play();
                    this.RegisterAnswer(true, target);
                    Debug.Log("good click!");
                    StartCoroutine(this.doGoodAnim(target));
                    this.canClick = false;
                }
                else
                {
                    // Only a wrong letter that IsUniqueBadAnswer accepts costs a life.
                    if (this.IsUniqueBadAnswer(target))
                    {
                        // If decreaseLifes returns a value above zero, the wrong answer is
                        // recorded. Otherwise input locks and the game ends as lost.
                        if (this.lifeHUD.decreaseLifes() > 0)
                        {
                            this.RegisterAnswer(false, target);
                            Debug.Log("bad click!");
                            this.badFXSoundClip.Play();
                        }
                        else
                        {
                            Debug.Log("end game bad!");
                            this.canClick = false;
                            this.die(LOSE);
                        }
                    }
                }
            }
        }

        IEnumerator doGoodAnim(GameObject target)
        {
            DOTweenModuleSprite.DOColor(target.GetComponent<SpriteRenderer>(), Color.white, 0.8f);
            yield return new WaitForSeconds(2f);

            // asked already includes the round just won. With toAsk 8, the eighth correct answer
            // leaves asked at 8, so the game is won instead of asking again.
            if (this.asked < this.toAsk)
            {
                this.AskQuestion();
            }
            else
            {
                Debug.Log("end game good!");
                this.die(WIN);
            }
        }

        private void AskQuestion()
        {
            this.asked += 1;
            int index = this.wordRandom.getRandom();
            this.words.setCurrentChildIndex(index);
            this.images.setCurrentChildIndex(index);

            this.canClick = true;
            this.RegisterQuestion(false);
            // The clip is looked up on the VOICE layer by the current image child's name.
            SoundManager
                .getInstance()
                    .Play(
                        SoundManager
                            .getInstance()
                                .getLayerByName("VOICE")
                                    .getSoundByName(images.CurrentChild.name)
                    );
        }
    }
}
