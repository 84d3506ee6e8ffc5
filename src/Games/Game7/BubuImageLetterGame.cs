/*
 * Runs a letter-recognition game. Each round spawns an image, plays a voice clip named after it,
 * and shows answer circles that each hold a picture and a letter. One circle carries the image's
 * expected letter or letter pair. Clicking the circle whose letter child is named like askString
 * wins the round, while wrong circles drop away and cost lives. After a win, stars play and their
 * handler either ends the game or fades, and the fade's OUT event resets moved objects, destroys
 * the old image and calls DoAsk again.
 */
using System;
using DG.Tweening;
using SelbeRio;
using SelbeRio.Events;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using UnityEngine;
using Random = UnityEngine.Random;
using Scripts.InterfaceCaiet4;
using SelbeRio.Visual.FadeScreen;
using System.Linq;

namespace Games.Game7
{
    public class BubuImageLetterGame : MainGameScript<GameObject>
    {
        /// <summary>
        /// Voice clips are looked up by name on the VOICE layer, so each clip's name must equal the
        /// name of the image child it speaks for.
        /// </summary>
        public AudioClip[] Clips;
        /// <summary>
        /// The good FX clip.
        /// </summary>
        public AudioClip goodFXClip;
        /// <summary>
        /// The bad FX clip.
        /// </summary>
        public AudioClip badFXClip;
        /// <summary>
        /// The stars FX.
        /// </summary>
        public ParticleSystemCleaner starsFX;

        /// <summary>
        /// The spawn position.
        /// </summary>
        public Transform spawnPosition;

        /// <summary>
        /// The relisten button.
        /// </summary>
        public GameObject relistenButton;
        /// <summary>
        /// The answer circle.
        /// </summary>
        public GameObject[] answerCircle;
        /// <summary>
        /// The image prefab.
        /// </summary>
        public ObjectSequence imagePrefab;
        /// <summary>
        /// The bubu.
        /// </summary>
        public ObjectSequence bubu;

        /// <summary>
        /// To ask.
        /// </summary>
        public int toAsk;
        /// <summary>
        /// The asked.
        /// </summary>
        [ReadOnly]
        public int asked = 0;

        private Randomizer imageRandom;
        private Randomizer letterRandom;

        /// <summary>
        /// The image instance for the current round. Its CurrentChild name selects both the voice
        /// clip and the expected letters.
        /// </summary>
        private ObjectSequence spawnedImage;

        private FadeScreen FSCreen;
        private SoundManager sManager;
        private SoundClip GoodFXSoundClip;
        private SoundClip BadFXSoundClip;

        public LifeHUD lifeHUD;

        private bool canClick = true;
        /// <summary>
        /// The expected letter text, compared with the name of the clicked circle's letter child.
        /// </summary>
        private string askString = string.Empty;

        public void Start()
        {
            SoundManager.reset();
            sManager = SoundManager.getInstance();

            GoodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
            BadFXSoundClip = sManager.addSound(badFXClip, "SFX");
            sManager.addSounds(Clips, "VOICE");
            foreach (GameObject circle in answerCircle)
            {
                circle.AddComponent<MouseEventSystem>().MouseEvent += OnAnswerCircleClick;
            }

            relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

            imageRandom = new Randomizer(imagePrefab.children, false);

            FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
            FSCreen.FadeEvent += FSCreen_FadeEvent;
            DoAsk();
        }

        /// <summary>
        /// Plays the current clip only when it is not already playing, so repeated clicks do not
        /// stack copies.
        /// </summary>
        private void DoRelisten(GameObject target, MouseEventType type)
        {
            if(type == MouseEventType.CLICK && canClick)
            {
                SoundLayer voiceLayer = sManager.getLayerByName("VOICE");
                if (!sManager.IsPlaying(voiceLayer.getSoundByName(spawnedImage.CurrentChild.name)))
                {
                    sManager.Play(voiceLayer.getSoundByName(spawnedImage.CurrentChild.name));
                }
            }
        }

        private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
        {
            if (state == FadeState.INVISIBLE)
            {
                canClick = true;
            }
            else if (state == FadeState.OUT)
            {
                ResetBubu();
                // Every ObjectResetter in the scene is reset, which restores circles lowered by
                // DOMoveY during the last round.
                ObjectResetter[] resetters = FindObjectsOfType<ObjectResetter>();
                foreach (var resetter in resetters)
                {
                    resetter.DoReset();
                }

                // The old image is destroyed before DoAsk spawns the next one; Unity's null check
                // on the component skips this when there is none.
                if (spawnedImage)
                {
                    Destroy(spawnedImage.gameObject);
                }
                DoAsk();
            }
        }

        public void DoAsk()
        {
            spawnedImage = Instantiate(imagePrefab, spawnPosition.position, Quaternion.identity);
            spawnedImage.setCurrentChildIndex(imageRandom.getRandom(false));

            // circleRandom chooses the circle that gets the correct letter. Below, getLastBlock is
            // read as that same index, so this circle keeps its letter while the others get
            // distractors. In each circle, the first ObjectSequence is the picture and the second
            // is the letter.
            Randomizer circleRandom = new Randomizer(answerCircle, false);

            var letterPaddle = answerCircle[circleRandom.getRandom(false)].GetComponentsInChildren<ObjectSequence>()[1];

            askString = string.Empty;

            char[] name = spawnedImage.CurrentChild.name.ToCharArray();
            // For these image indexes the expected answer is the first two characters of the image
            // name; for all other images it is the first character.
            int[] twoLetterImages = new[] {15,31,32,34};
            int index = (int)spawnedImage.CurrentChildIndex;
            if (Array.IndexOf(twoLetterImages, index) != -1)
            {
                askString = name[0].ToString() + name[1];
            }
            else
            {
                askString = name[0].ToString();
            }

            // The letter child is found by name, and its sibling index is used as the sequence
            // index. This holds when the paddle's children are in sequence order.
            var askObj = letterPaddle.children.Where(x => x.name == askString).FirstOrDefault();
            int askedLetterIndex = askObj.transform.GetSiblingIndex();
            letterPaddle.setCurrentChildIndex(askedLetterIndex);

            Randomizer solutionRandom = new Randomizer(letterPaddle.children, false);
            Randomizer notSoltRandom = new Randomizer(answerCircle[0].GetComponentsInChildren<ObjectSequence>()[0].children, false);
            // The correct letter is blocked from the distractor draws; image 31 also blocks the
            // letter index just after it.
            solutionRandom.randomRule.addBlock(askedLetterIndex);
            if (index == 31)
            {
                solutionRandom.randomRule.addBlock(askedLetterIndex + 1);
            }
            // Every circle gets a random picture from the first circle's picture set. Only circles
            // other than the chosen one receive a distractor letter.
            for (int i = 0; i < answerCircle.Length; i++)
            {
                var imagePaddle = answerCircle[i].GetComponentsInChildren<ObjectSequence>()[0];
                imagePaddle.setCurrentChildIndex(notSoltRandom.getRandom(false));

                if (i != circleRandom.randomRule.getLastBlock())
                {
                    var letter = answerCircle[i].GetComponentsInChildren<ObjectSequence>()[1];
                    letter.setCurrentChildIndex(solutionRandom.getRandom(false));
                }
                
            }

            // The image's voice clip plays as each round starts.
            sManager.Play(sManager.getLayerByName("VOICE").getSoundByName(spawnedImage.CurrentChild.name));

            RegisterQuestion(false);
        }

        void OnAnswerCircleClick(GameObject target, MouseEventType type)
        {
            if(type == MouseEventType.CLICK && canClick)
            {

                var letterPaddle = target.GetComponentsInChildren<ObjectSequence>()[1];

                // A circle counts as correct when its letter child's name equals askString.
                if (letterPaddle.CurrentChild.name.Equals(askString))
                {
                    RegisterAnswer(true, target);

                    canClick = false;

                    Instantiate(starsFX, spawnPosition.position, transform.rotation).ParticleSystemDone += BubuImageLetterGame_ParticleSystemDone;
                    Debug.Log("GOOD!");
                    GoodFXSoundClip.Play();
                    bubu.setCurrentChildIndex(1);

                    // The other circles slide down to y -4 over 0.25 seconds, leaving the chosen
                    // one in place.
                    foreach (var circle in answerCircle)
                    {
                        if (circle != target)
                        {
                            circle.transform.DOMoveY(-4, .25f).SetEase(Ease.InOutBack);
                        }
                    }
                }
                else if(IsUniqueBadAnswer(target))
                {
                    // A wrong circle not already counted costs a life and slides down. Bubu shows
                    // frame 2 and returns to idle one second later, with CancelInvoke restarting
                    // that delay. Losing the last life closes input and ends the game with die(0).
                    if (lifeHUD.decreaseLifes() > 0)
                    {
                        RegisterAnswer(false, target);
                        bubu.setCurrentChildIndex(2);

                        target.transform.DOMoveY(-4, .25f).SetEase(Ease.InOutBack);
                        Debug.Log("bad!");
                        BadFXSoundClip.Play();

                        CancelInvoke("ResetBubu");
                        Invoke("ResetBubu", 1);
                    }
                    else
                    {
                        canClick = false;
                        die(0);
                    }
                }
            }
        }

        public void ResetBubu()
        {
            bubu.setCurrentChildIndex(0);
        }

        /// <summary>
        /// Example: with toAsk 6, the sixth correct answer calls die(1). Earlier answers fade into
        /// a new round through the fade's OUT event.
        /// </summary>
        void BubuImageLetterGame_ParticleSystemDone(ParticleSystemEvent target)
        {
            asked++;
            if (asked >= toAsk)
            {
                die(1);
                Debug.Log("GAME DONE!");
            }
            else
            {
                FSCreen.FadeInOut(0.7f, 0.5f);
            }
        }
    }
}
