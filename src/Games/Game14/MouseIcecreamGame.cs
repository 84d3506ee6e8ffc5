using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using SelbeRio.Events;
using SelbeRio.Visual.FadeScreen;
using Scripts.InterfaceCaiet4;

namespace Games.Game14 {
    /* Check other user result */
    public class MouseIcecreamGame : MainGameScript<int> {

        #region Inspector settings
        /* AUDIO */
        public AudioClip goodFXClip;
        public AudioClip badFXClip;
        /* PARTICLE */
        public ParticleSystemCleaner starsFX;
        /* AUDIO CLIPS */
        public AudioClip[] Clips;

        public ObjectSequence mouseMouth;
        public ObjectSequence objectsPrefab;
        public ObjectSequence globe;
        public GameObject cornet;
        public GameObject relistenButton;
        public GameObject checkButton;
        public int toAsk; //How many questions to ask
        [ReadOnly]
        public int asked = 0; //How many are asked
        public LifeHUD lifeHUD;

        #endregion

        #region Fields
        Randomizer objectRandom;
        private SoundManager sManager; //Audio layers manager
        public List<SoundClip> SoundClips;
        ObjectSequence currentObject;
        [SerializeField]
        int currentGlobIndex = 0;
        PolygonCollider2D[] allGlobes;
        FadeScreen FSCreen;
        private SoundClip GoodFXSoundClip; //The good FX sound
        private SoundClip BadFXSoundClip; //The bad FX sound
        bool canClick = true;
        #endregion

        #region MonoBehaviour implementation
        // Use this for initialization
        public void Start() {
            //Audio initialising
            SoundManager.reset();
            sManager = SoundManager.getInstance();
            SoundClips = sManager.addSounds(Clips, "VOICE");
            GoodFXSoundClip = sManager.addSound(goodFXClip, "SFX");
            BadFXSoundClip = sManager.addSound(badFXClip, "SFX");


            /* Add event to the cornet */
            cornet.AddComponent<MouseEventSystem>().MouseEvent += OnCornetClick;
            /* Add event to the globe children */
            objectRandom = new Randomizer(objectsPrefab.children, false);
            allGlobes = globe.GetComponentsInChildren<PolygonCollider2D>(true);
            foreach (PolygonCollider2D col in allGlobes) {
                col.gameObject.AddComponent<MouseEventSystem>().MouseEvent += OnGlobeClick;
            }
            /* Add event to the checked button */
            checkButton.AddComponent<MouseEventSystem>().MouseEvent += DoCheck;
            /* Add fade screen to hold before start */
            FSCreen = FadeScreen.CreateFadeScreen(FadeState.INVISIBLE, "foreground9");
            FSCreen.FadeEvent += FSCreen_FadeEvent;
            /* Add event to the relist button */
            relistenButton.AddComponent<MouseEventSystem>().MouseEvent += DoRelisten;

            DoAsk();
        }

        /*Randomize glob children colors, e.g: volleyball_blue_2, tenis_blue_4, football_blue_1*/
        void RandomizerColors() {
            Randomizer colorRandom = new Randomizer(globe.children[1].GetComponentInChildren<ObjectSequence>(true).children, false);
            int[] randoms = new int[4];
            for (int i = 0; i < 4; i++) {
                randoms[i] = colorRandom.getRandom(false);
            }
            for (int i = 1; i < globe.transform.childCount; i++) {
                Transform child = globe.transform.GetChild(i);
                for (int j = 0; j < child.childCount; j++) {
                    ObjectSequence objSeq = child.transform.GetChild(j).gameObject.GetComponent<ObjectSequence>();
                    objSeq.setCurrentChildIndex(randoms[j]);
                }
            }
        }

        private void DoRelisten(GameObject target, MouseEventType type) {
            if(type == MouseEventType.MOUSE_CLICK) {
                if (canClick) {
                    PlayCurrentObjectClip();
                }
            }
        }
        #endregion

        #region Fade Event Delegate
        private void FSCreen_FadeEvent(FadeScreen target, FadeState state) {
            if (state == FadeState.INVISIBLE) {
                canClick = true;
            }
            else if (state == FadeState.VISIBLE) {
                ResetMouth(); //Reset the mouth
                DoAsk(); //Ask
            }
        }
        #endregion

        #region Events Delegate
        private void DoCheck(GameObject target, MouseEventType type) {
            if (type == MouseEventType.MOUSE_CLICK) {
                if (canClick) {
                    //Split the currentObject name in order to get the value
                    int currentObjectValue = int.Parse(currentObject.CurrentChild.name.Split(new char[] { '_' })[0]);
                    int globValue = currentGlobIndex;
                    //Can't have 0 glob value, not enough cornets
                    if (globValue != 0) {
                        //If the globValue = currentObjectValue then is a good answer  
                        if (currentObjectValue == globValue) {
                            canClick = false;
                            Debug.Log("GOOD!");
                            GoodFXSoundClip.Play();
                            CancelInvoke("ResetMouth");
                            mouseMouth.setCurrentChildIndex(1);
                            Object.Instantiate<ParticleSystemCleaner>(starsFX, Vector3.zero, transform.rotation).ParticleSystemDone += MouseIcecreamGame_ParticleSystemDone;
                        }
                        else {
                            if (lifeHUD.decreaseLifes() > 0) {
                                currentGlobIndex = 0;
                                ShowGlobe();
                                mouseMouth.setCurrentChildIndex(2);
                                CancelInvoke("ResetMouth");
                                Invoke("ResetMouth", 1.0f);
                                Debug.Log("BAD!");
                                BadFXSoundClip.Play();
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

        private void ResetMouth() {
            mouseMouth.setCurrentChildIndex(0);
        }
        #endregion

        #region Particle System Delegate
        void MouseIcecreamGame_ParticleSystemDone(ParticleSystemEvent target) {
            asked++;
            if (asked >= toAsk) {
                die(1);
                Debug.Log("END GAME!");

                return;
            }
            FSCreen.FadeInOut(0.7f, 0.5f);
        }
        #endregion

        #region Checker methods

        /* Check cornet click */
        void OnCornetClick(GameObject target, MouseEventType type) {
            if (type == MouseEventType.MOUSE_CLICK) {
                if (canClick) {
                    currentGlobIndex += 1; //Increment
                    //Make sure doesn't pass the max child of globe
                    if (currentGlobIndex > globe.children.Length - 1) {
                        currentGlobIndex = globe.children.Length - 1;
                    }
                    ShowGlobe();
                }
            }
        }
        #endregion

        #region Helper methods
        /* Do the ask, randomize the currentObject randomizer and generate an object that must be guessed */
        void DoAsk() {
            RandomizerColors();
            //Destroying the current guess object if exists
            if (currentObject) {
                Destroy(currentObject.gameObject);
            }
            currentObject = Instantiate(objectsPrefab); //New object instantiation
            //Choose the child randomly.
            currentObject.setCurrentChildIndex(objectRandom.getRandom(false));
            //Reset the glob index
            currentGlobIndex = 0;
            //The value = Parsed from currentObject
            Debug.Log(currentObject.CurrentChild.name.Split(new char[] { '_' })[0]);

            PlayCurrentObjectClip(); //Play the obj's sound
            ShowGlobe(); //Show the current globe
        }

        /* Helper method for playing the sound of the currentObject. */
        void PlayCurrentObjectClip() {
            //Get the clip with select name of 2 from the child
            string clipName = currentObject.CurrentChild.name.Split(new char[] { '_' })[1];
            SoundClip soundClip = sManager.getLayerByName("VOICE").getSoundByName(clipName);
            if (!sManager.IsPlaying(soundClip)) { //If is not playing, play
                sManager.Play(soundClip);
            }
        }

        /* Helper method for show the current globe */
        void ShowGlobe() {
            globe.setCurrentChildIndex(currentGlobIndex);
        }

        /* on click to globe children */
        void OnGlobeClick(GameObject target, MouseEventType type) {
            if (type == MouseEventType.MOUSE_CLICK) {
                if (canClick) {
                    currentGlobIndex -= 1; //Decrement the index
                    //Make sure doesn't go bellow 0
                    if (currentGlobIndex < 0) {
                        currentGlobIndex = 0;
                    }
                    ShowGlobe(); //Show the glob again
                }
            }
        }
        #endregion
    }
}
