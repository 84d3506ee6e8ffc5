/*
 * Plays a letter-listening game in which papers[i] pairs with letters[i]: a letter's sound is
 * played and the player must click the matching paper. ShowLevel fills the letter slots with
 * random children, then GetOneLetter keeps drawing slot indexes from the same Randomizer, plays
 * the matching voice clip and counts the question. A right click swaps in the paper's solved
 * sprite and asks again, while a wrong one costs a life. The game ends after toAsk letters have
 * been answered or when lives run out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SelbeRio.Events;
using SelbeRio.Visual;
using SelbeRio.Sound;
using SelbeRio.Common;
using SelbeRio.GameUtil;
using Scripts.InterfaceCaiet4;

namespace Games.Game15 {
    public class LetterPaperGame : MainGameScript<GameObject> {
        #region Inspector settings
        /* FX AUDIO */
        public AudioClip badFXClip;

        /* PARTICLE SYSTEM */
        public ParticleSystemCleaner starsFX;


        /* PAPERS */
        public Sprite[] paperSprites;
        public Sprite[] paperDefaultSprites;
        public AudioClip[] LetterClips;
        public GameObject[] papers;
        public ObjectSequence[] letters;

        public int toAsk = 10; //How many questions to ask
        [ReadOnly]
        public int asked = 0; //How many are asked

        public ObjectSequence mouseMouth;
        public GameObject relistenButton;
        public LifeHUD lifeHUD;
        #endregion

        #region Fields
        /// <summary>
        /// Papers already solved; further clicks on them are ignored so a letter cannot be scored
        /// twice.
        /// </summary>
        List<GameObject> ClickedPapers = new List<GameObject>();
        Randomizer letterRandom; //Randomize letter sequences
        SoundManager sManager; //Audio manager
        SoundClip playingClip; //Current playing clip
        SoundClip BadFXSoundClip; //Bad sound FX
        bool canClick = true; //When user finish the game, block the controlls
        #endregion

        #region MonoBehaviour implementation
        // Use this for initialization
        public void Start() {
            //Audio init
            SoundManager.reset();
            sManager = SoundManager.getInstance();
            sManager.addSounds(LetterClips, "VOICE");
            BadFXSoundClip = sManager.addSound(badFXClip, "SFX");
            //Paper init
            letterRandom = new Randomizer(letters[0].children, false);
            relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;
            // Records each paper's starting sprite, replacing any array set in the inspector.
            paperDefaultSprites = new Sprite[papers.Length];
            int count = 0;
            foreach (GameObject paper in papers) {
                paper.gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnPaperClick;
                paperDefaultSprites[count] = paper.GetComponent<SpriteRenderer>().sprite;
                count++;
            }
            ShowLevel();
        }
        #endregion

        #region Events Delegate
        void OnPaperClick(GameObject target, MouseEventType type) {
            if (type == MouseEventType.MOUSE_CLICK) {
                if (canClick) {
                    //If the paper was already clicked just ignore it
                    if (ClickedPapers.Contains(target)) return;
                    //Find out the paper index from our array
                    int paperIndex = System.Array.IndexOf(papers, target);
                    //Make sure is correct
                    if (paperIndex == letterRandom.randomRule.getLastBlock()) {
                        target.GetComponent<SpriteRenderer>().sprite = paperSprites[paperIndex];
                        ClickedPapers.Add(target); //Add to clicked papers
                        Debug.Log("GOOD!");

                        mouseMouth.setCurrentChildIndex(1);
                        //Made some stars!
                        Object.Instantiate<ParticleSystemCleaner>(starsFX, target.transform.position, transform.rotation);
                        RegisterAnswer(true, target);

                        GetOneLetter(); //Ask a new letter
                    }
                    else {
                        if (IsUniqueBadAnswer(target)) {
                            if (lifeHUD.decreaseLifes() > 0) {
                                RegisterAnswer(false, target);
                                mouseMouth.setCurrentChildIndex(2);
                                Debug.Log("bad!");
                                //Bad sound fx
                                BadFXSoundClip.Play();
                            }
                            else {
                                canClick = false;
                                die(0);
                            }
                        }
                    }

                    // Runs after every click on an unsolved paper, including the losing one: the
                    // pending reset is cancelled and restarted, so the mouth returns to child 0
                    // one second after the last click.
                    CancelInvoke("ResetMouth");
                    Invoke("ResetMouth", 1.0f);
                }
            }
        }

        public void ResetMouth() {
            mouseMouth.setCurrentChildIndex(0);
        }

        private void DoRelisten(GameObject target, MouseEventType type) {
            if (type == MouseEventType.MOUSE_CLICK) {
                if (canClick) {
                    // playingClip stays null until GetOneLetter first runs, and a clip that is
                    // already playing is not restarted.
                    if (playingClip != null) {
                        if (!sManager.IsPlaying(playingClip)) {
                            sManager.Play(playingClip);
                        }
                    }
                }
            }
        }
        #endregion

        #region Level Manager methods

        /* Show the level contents, initialise the letter randomizer lists and ask the first letter */
        void ShowLevel() {
            foreach (ObjectSequence letter in letters) {
                letter.setCurrentChildIndex(letterRandom.getRandom(false));
            }
            // The reset lets GetOneLetter draw from the full range again after the letter slots
            // have used it.
            letterRandom.randomRule.Reset(); //Reset the randomize
            GetOneLetter();
        }

        /* Get one letter method */
        void GetOneLetter() {
            // The end check comes before drawing, so with toAsk 10, ten letters are asked and the
            // call after the tenth right answer ends the game with die(1).
            if (asked >= toAsk) {
                Debug.Log("END GAME !");
                canClick = false;
                die(1);
                return;
            }
            string childName = letters[letterRandom.getRandom(false)].CurrentChild.name.ToLower();
            Debug.Log(childName);
            // Voice clips are looked up by the lowercased child name, so LetterClips needs a clip
            // with that name for every letter.
            playingClip = sManager.getLayerByName("VOICE").getSoundByName(childName);
            playingClip.Play(); //Play the pronouncement of the letter
            RegisterQuestion(false);
            asked++;
        }
        #endregion
    }
}
