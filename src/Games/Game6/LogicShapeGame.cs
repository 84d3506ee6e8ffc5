/*
 * Runs a pattern-completion game. A short chain of shape type/subtype pairs is generated and
 * repeated along a row of shapes, and one later position is hidden behind a question mark. The
 * answer shapes all show the hidden shape's type with different subtypes, and only the exact pair
 * is correct. A correct click reveals the shape and plays stars. The star handler counts the round
 * and either ends the game or fades, and the fade's OUT event calls AskChain for a chain not asked
 * before.
 */
using System;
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
using Object = UnityEngine.Object;

namespace Games.Game6
{
    public class LogicShapeGame : MainGameScript<ObjectSequence>
    {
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
        /// The logic shapes.
        /// </summary>
        public ObjectSequence[] logicShapes;
        /// <summary>
        /// The robo.
        /// </summary>
        public ObjectSequence robo;
        /// <summary>
        /// The question mark.
        /// </summary>
        public GameObject qMark;

        /// <summary>
        /// The answer shapes.
        /// </summary>
        public ObjectSequence[] answerShapes;

        /// <summary>
        /// To ask.
        /// </summary>
        public int toAsk;
        /// <summary>
        /// The asked.
        /// </summary>
        [ReadOnly]
        public int asked = 0;

        /// <summary>
        /// shapeRandom draws a shape type from the first logic shape's children. shapeSubtypeRandom
        /// holds one subtype randomizer per type, indexed by the type number.
        /// </summary>
        private Randomizer shapeRandom;
        private List<Randomizer> shapeSubtypeRandom = new List<Randomizer>();
        /// <summary>
        /// A chain holds two pairs for the first two rounds and three pairs afterwards.
        /// </summary>
        private const int minChainLength = 2;
        private const int maxChainLength = 3;

        private FadeScreen FSCreen;

        /// <summary>
        /// Joined chain strings already used, checked by GenerateChain so that a pattern is not
        /// repeated within one game.
        /// </summary>
        private List<string> askedChains = new List<string>();

        private bool canClick = true;

        private SoundManager sManager;
        private SoundClip goodFXSoundClip;
        private SoundClip badFXSoundClip;

        public LifeHUD lifeHUD;

        private ObjectSequence askedShape;

        void Start()
        {
            SoundManager.reset();
            sManager = SoundManager.getInstance();

            goodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
            badFXSoundClip = sManager.addSound(badFXClip, "SFX");


            FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
            FSCreen.FadeEvent += FSCreen_FadeEvent;
            // The i-th type's subtypes come from the ObjectSequence saved on that type's child, so
            // the list index equals the type index.
            shapeRandom = new Randomizer(logicShapes[0].children, true);

            for (int i = 0; i < logicShapes[0].children.Length; i++)
            {
                shapeSubtypeRandom.Add(new Randomizer(logicShapes[0].GetSavedComponentAt<ObjectSequence>(i).children,
                    false));
            }

            foreach (var shape in answerShapes)
            {
                shape.gameObject.AddComponent<SequenceMouseEvent>().MouseEvent += OnAnswerShapeClick;
            }
            AskChain();
        }

        /// <summary>
        /// OUT fires while the screen is covered, so the robot is reset and the next chain is built
        /// out of sight. INVISIBLE reopens input.
        /// </summary>
        private void FSCreen_FadeEvent(FadeScreen target, FadeState state)
        {
            if (state == FadeState.INVISIBLE)
            {
                canClick = true;
            }
            else if (state == FadeState.OUT)
            {
                ResetRobo();
                AskChain();
            }
        }

        private void OnAnswerShapeClick(ObjectSequence target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK && canClick)
            {
                // A shape is identified by two indices: the outer sequence's child is the type,
                // and the nested ObjectSequence's child is the subtype. Both must match the hidden
                // shape.
                uint askedSubType = askedShape.GetCurrentSavedComponent<ObjectSequence>().CurrentChildIndex;
                uint selectedSubType = target.GetCurrentSavedComponent<ObjectSequence>().CurrentChildIndex;

                if (askedShape.CurrentChildIndex == target.CurrentChildIndex &&
                    askedSubType == selectedSubType)
                {
                    canClick = false;
                    Debug.Log("GOOD!");
                    goodFXSoundClip.Play();

                    // On success the row is completed: the question mark is hidden and the hidden
                    // shape is reactivated in its place.
                    logicShapes[logicShapes.Length -1].gameObject.SetActive(true);
                    qMark.SetActive(false);
                    askedShape.gameObject.SetActive(true);
                    Instantiate(starsFX, Vector3.zero, transform.rotation).ParticleSystemDone +=
                        LogicShapeGame_ParticleSystemDone;
                    robo.setCurrentChildIndex(1);

                    RegisterAnswer(true, target);
                }
                else if(IsUniqueBadAnswer(target))
                {
                    // Only a wrong pick not already counted by IsUniqueBadAnswer costs a life. The
                    // robot shows frame 2 and returns to idle after one second, with CancelInvoke
                    // restarting the delay on repeated mistakes. The last life ends the game
                    // through die(0).
                    if (lifeHUD.decreaseLifes() > 0)
                    {
                        RegisterAnswer(false, target);
                        badFXSoundClip.Play();
                        Debug.Log("BAD!");
                        robo.setCurrentChildIndex(2);
                        CancelInvoke("ResetRobo");
                        Invoke("ResetRobo", 1);
                    }
                    else
                    {
                        die(0);
                        canClick = false;
                    }
                }
            }
        }

        private void ResetRobo()
        {
            robo.setCurrentChildIndex(0);
        }

        /// <summary>
        /// Example: with toAsk 4, the fourth solved chain calls die(1). Earlier rounds fade, and
        /// AskChain runs on the fade's OUT event.
        /// </summary>
        void LogicShapeGame_ParticleSystemDone(ParticleSystemEvent target)
        {
            asked++;
            if (asked >= toAsk)
            {
                die(1);
                Debug.Log("END GAME!");
            }
            else
            {
                FSCreen.FadeInOut(0.7f, 0.5f);
            }
        }

        /// <summary>
        /// Asks the chain.
        /// </summary>
        public void AskChain()
        {
            // All shapes are re-enabled first because the previous round deactivated the one under
            // the question mark.
            foreach (var logicShape in logicShapes)
            {
                logicShape.gameObject.SetActive(true);
            }

            string[] chain = GenerateChain();

            Debug.Log(ArrayUtils.ArrayToString<string>(chain));

            DrawChain(chain);

            // The question position is drawn by Randomizer(3, 5) for two-pair chains and by
            // Randomizer(4, 5) for three-pair chains. This keeps the question later in the row
            // when the chain is longer.
            int firstAskable = chain.Length == minChainLength ? 3 : 4;

            Randomizer questionMarkRandomizer = new Randomizer(firstAskable, 5, false);

            askedShape = logicShapes[questionMarkRandomizer.getRandom(false)];
            askedShape.gameObject.SetActive(false);
            // The question mark takes the hidden shape's place in the row.
            qMark.transform.position = askedShape.transform.position;
            qMark.gameObject.SetActive(true);

            // The correct subtype is blocked before the two distractor draws, so neither
            // distractor equals it. The three values are then shuffled so the correct one sits on
            // a random answer shape. subTypes has three entries, so there can be at most three
            // answer shapes.
            Randomizer subTypeRnd =
                new Randomizer(askedShape.GetCurrentSavedComponent<ObjectSequence>().children, false);
            subTypeRnd.randomRule.addBlock((int) askedShape.GetCurrentSavedComponent<ObjectSequence>().CurrentChildIndex);

            int[] subTypes = new[]
            {
                subTypeRnd.getRandom(false), 
                subTypeRnd.getRandom(false), 
                (int) askedShape.GetCurrentSavedComponent<ObjectSequence>().CurrentChildIndex, 
            };

            ArrayUtils.randomize<int>(ref subTypes);

            for (int i = 0; i < answerShapes.Length; i++)
            {
                // Every answer shape takes the hidden shape's type, so only the subtype tells them
                // apart.
                answerShapes[i].CurrentChildIndex = askedShape.CurrentChildIndex;
                answerShapes[i].GetCurrentSavedComponent<ObjectSequence>().setCurrentChildIndex(subTypes[i]);
            }
            RegisterQuestion(false);
        }

        /// <summary>
        /// Rebuilds the type randomizer and draws chains until the joined string is new. answer
        /// starts empty, so the loop body runs at least once. Each element is the type digit
        /// followed by the subtype digit: type 1 with subtype 3 gives "13", and the chain 13, 02 is
        /// stored as "13,02".
        /// </summary>
        private string[] GenerateChain()
        {
            string[] chain = null;
            string answer = string.Empty;

            while (answer == string.Empty || askedChains.Contains(answer))
            {
                shapeRandom = new Randomizer(logicShapes[0].children, true);

                for (int i = 0; i < logicShapes[0].children.Length; i++)
                {
                    shapeSubtypeRandom.Add(new Randomizer(logicShapes[0].GetSavedComponentAt<ObjectSequence>(i).children,
                        false));
                }

                int chainLength = asked < 2 ? minChainLength : maxChainLength;

                chain = new string[chainLength];

                for (int i = 0; i < chainLength; i++)
                {
                    int type = shapeRandom.getRandom(false);
                    int subtype = shapeSubtypeRandom[type].getRandom(false);
                    chain[i] = "" + type + "" + subtype;
                }

                answer = string.Join(",", chain);
            }

            askedChains.Add(answer);
            return chain;
        }

        /// <summary>
        /// Repeats the chain cyclically along the whole row. Each element is split into one
        /// character for the type and one for the subtype, so both indices must be single digits.
        /// Example: chain 13, 02 over six shapes sets 13, 02, 13, 02, 13, 02.
        /// </summary>
        private void DrawChain(string[] chain)
        {
            int chainIndex = 0;
            for (int i = 0; i < logicShapes.Length; i++)
            {
                int type = int.Parse("" + chain[chainIndex][0]);
                int subtype = int.Parse("" + chain[chainIndex][1]);
                logicShapes[i].setCurrentChildIndex(type);
                logicShapes[i].GetCurrentSavedComponent<ObjectSequence>().setCurrentChildIndex(subtype);

                chainIndex++;
                chainIndex = chainIndex >= chain.Length ? 0 : chainIndex;
            }
        }

    }
}
