using Scripts.InterfaceCaiet3;
using System;
using System.Collections;
using System.Collections.Generic;
using SelbeRio.GameUtil;
using UnityEngine;
using SelbeRio.Events;
using SelbeRio.Sound;
using System.Linq;
using SelbeRio.Visual;
using SelbeRio.Visual.FadeScreen;
using UnityEngine.Events;

namespace Scripts.Games.Game1
{
    public class MusicalGame : MainGameScript<int>
    {
        /// <summary>
        /// All instruments...
        /// </summary>
        public ObjectSequence[] instruments;

        /// <summary>
        /// The sounds for instruments
        /// </summary>
        public AudioClip[] instrumentSounds;

        /// <summary>
        /// AudioClip that is played when a click is good
        /// </summary>
        public AudioClip correctSound;

        /// <summary>
        /// AudioClip that is played when a click is wrong
        /// </summary>
        public AudioClip wrongSound;

        /// <summary>
        /// Numbers of questions to ask inside a level
        /// </summary>
        public int toAskPerLevel = 2;

        /// <summary>
        /// SoundClips added to sound manager
        /// </summary>
        private List<SoundClip> instrumentClips;

        /// <summary>
        /// Sound added to SoundManager. Will play when a good event will happen
        /// </summary>
        private SoundClip correctClip;

        /// <summary>
        /// Sound added to SoundManager. Will play when a wrong event will happen
        /// </summary>
        private SoundClip wrongClip;

        private AudibleSound answerSound;

        /// <summary>
        /// The current level of the game
        /// </summary>
        [ReadOnly]
        public int currentLevel;

        private Randomizer instrumentRandom;

        /// <summary>
        /// the generated question
        /// </summary>
        private List<int> Question;

        /// <summary>
        /// List of strings already pronounced
        /// </summary>
        private List<string> askedSequences;

        private SoundPlaylist currentPlaylist;

        /// <summary>
        /// Currently asked question
        /// </summary>
        [ReadOnly]
        public int asked = 0;

        /// <summary>
        /// Currently answered
        /// </summary>
        private int answered = 0;

        /// <summary>
        /// Used to change backgroundss / fade in and out
        /// </summary>
        private FadeScreen fScreen;

        /// <summary>
        /// Indicates that the game can be clicked
        /// </summary>
        public bool canClick;

        /// <summary>
        /// Should be == to the only available gameObject with a LifeHud compoenent
        /// </summary>
        public LifeHUD lifeHUD;

        /// <summary>
        /// Used for relisten
        /// </summary>
        public GameObject relistenButton;


        /// <summary>
        /// Function Unity 
        /// </summary>
        void Start()
        {
            // create a FadeScreen class
            fScreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");

            // add the clips to sound manager, using CHILDREN ( because object is a sequence type)
            instrumentClips = SoundManager.getInstance().addSounds(instrumentSounds, "VOICE");

            // random for instruments
            instrumentRandom = new Randomizer(instruments[0].children, false);

            // add good n  bad event sounds to soundmanager
            correctClip = SoundManager.getInstance().addSound(correctSound, "SFX");
            wrongClip = SoundManager.getInstance().addSound(wrongSound, "SFX");

            // add MOUSE EVENT to each instrument
            foreach (ObjectSequence oseq in instruments)
            {
                oseq.gameObject.GetOrAddComponent<SequenceMouseEvent>().MouseEvent += doInstrumentClick;
            }

            // add MOUSE EVENT to Relisten Button
            relistenButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += MusicalGame_MouseEvent;

            // render the current level
            RenderLevel();

            // ask the first question
            AskQuestion();
        }


        /// <summary>
        /// Play the current question 
        /// </summary>
        private void MusicalGame_MouseEvent(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.MOUSE_DOWN)
            {
                if (canClick && currentPlaylist != null)
                {
                    currentPlaylist.Stop();
                    currentPlaylist.Play();
                }
            }
        }

        /// <summary>
        /// If an instrument has been clicked
        /// </summary>
        /// <param name="target">The instrument clicked</param>
        /// <param name="type">Event type</param>
        private void doInstrumentClick(ObjectSequence target, MouseEventType type)
        {
            if (type == MouseEventType.MOUSE_DOWN)
            {
                if (canClick)
                {
                    // first case
                    if (target.CurrentChildIndex == (uint)Question[answered])
                    {
                        Debug.Log("good click!");

                        // stop anything that plays at the moment
                        StopAnswerSound();
                        answerSound = correctClip.Play();


                        // go to the next answer
                        answered++;

                        // change scale because fat line
                        target.transform.localScale = Vector3.one * 1.1f;

                        // mark good
                        RegisterAnswer(true, (int )target.CurrentChildIndex);

                        // check win cond
                        if (answered >= Question.Count) 
                        {
                            // on the last answer sound complete
                            answerSound.SoundComplete += LastCorrectSoundDone;

                            Debug.Log("Sequence complete!");
                            canClick = false;

                        }
                        else
                        {
                            // register next question
                            RegisterQuestion(false);
                        }
                        
                    }// second case: when a wrong click was made, and the wrong instrument wasn't clicked before
                    else if (IsUniqueBadAnswer((int)target.CurrentChildIndex))
                    {
                        RegisterAnswer(false, (int)target.CurrentChildIndex);

                        Debug.Log("bad click!");

                        StopAnswerSound();

                        // if the lifes are 0, end the game, else play an adv sound
                        if (lifeHUD.decreaseLifes() > 0)
                        {
                            answerSound = wrongClip.Play();
                        }
                        else
                        {
                            die(LOSE);
                            canClick = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when the last correct event sound has finished
        /// </summary>
        private void LastCorrectSoundDone(AudibleSound sound)
        {
            foreach(ObjectSequence oseq in instruments)
            {
                oseq.transform.localScale = Vector3.one;
            }

            if (asked < toAskPerLevel)
            {
                // ask the next question
                AskQuestion();
            }
            else
            {
                Debug.Log("Level complete!");
                currentLevel++;
                if (currentLevel < 3)
                    StartCoroutine(IncreaseLevel());
                else
                {
                    Debug.Log("end game good!");
                    die(WIN);
                }
            }
        }

        /// <summary>
        /// Show a new level
        /// </summary>
        private IEnumerator IncreaseLevel()
        {
            fScreen.FadeInOut(0.7f, 0.5f);
            yield return new WaitForSeconds(0.7f);
            RenderLevel();
            yield return new WaitForSeconds(0.7f);
            AskQuestion();
        }

        /// <summary>
        /// Kill an answer sound if no answer has kept all his sounds...
        /// </summary>
        private void StopAnswerSound()
        {
            if (answerSound != null)
            {
                answerSound.Stop();
                answerSound = null;
            }
        }

        /// <summary>
        /// Ask an unique question.
        /// </summary>
        private void AskQuestion()
        {
            RegisterQuestion(false);

            // how many items to ask
            int nr2Ask = currentLevel + 1;

            // random for manipulating array
            Randomizer localRandom = new Randomizer(instruments, false);

            // the generation code/ sound clips generated.
            List<SoundClip> clips = null;

            // if the question is unique, then play it...
            bool uniqueQuestion = false;
            while (!uniqueQuestion)
            {
                // code for the current question
                string code = string.Empty;

                // the clips played in this question
                clips = new List<SoundClip>();

                // question instruments
                Question = new List<int>();

                // append the clips to the label
                for (int i = 0; i < nr2Ask; i++)
                {
                    // instument clip number
                    int nrToPlay = (int)instruments[localRandom.getRandom(false)].CurrentChildIndex;

                    // append the instument to the code
                    code += nrToPlay;

                    // add the code to the array
                    clips.Add(instrumentClips[nrToPlay]);

                    // add the number to the question as well
                    Question.Add(nrToPlay);
                }

                // check for reverse, we don't want to repeat.
                char[] charArray = code.ToCharArray();
                Array.Reverse(charArray);
                string reverseCode = new string(charArray);

                // check if no similar questions where already asked
                uniqueQuestion = !(askedSequences.Contains(code) || askedSequences.Contains(reverseCode));

                // if the sequence is unique, then add it to the array
                if (uniqueQuestion)
                {
                    askedSequences.Add(code);
                }
            }

            // check if the playlist is playing..
            if (currentPlaylist != null)
            {
                if (currentPlaylist.isPlaying)
                {
                    currentPlaylist.Stop();
                }
            }

            // play the current question..
            currentPlaylist = new SoundPlaylist(clips.ToArray(), SoundManager.getInstance().DefaultGameObject);
            currentPlaylist.Play();

            // set the colick functions to true
            canClick = true;

            // reset answer
            answered = 0;

            // we have generated 1 more question
            asked++;
        }


        /// <summary>
        /// Increase level and generate sound codes
        /// </summary>
        private void RenderLevel()
        {
            // reset questions in level
            asked = 0;

            // reset instrument hud random... ( getRandomView...)
            List<int> previous = new List<int>();
            foreach (ObjectSequence oseq in instruments)
            {
                if ( !instrumentRandom.randomRule.hasNumbersLeft())
                {
                    instrumentRandom.randomRule.Reset();

                    foreach (int prev in previous)
                    {
                        instrumentRandom.randomRule.addBlock(prev);
                    }
                }

                int instrumentIndex = instrumentRandom.getRandom(false);
                oseq.setCurrentChildIndex(instrumentIndex);
                previous.Add(instrumentIndex);

            }

            // reset already pronounced sequences
            askedSequences = new List<string>();
        }
    }
}
