/*
 * Plays one chapter song from Resources through the shared SoundManager and drives the play,
 * pause, stop, volume and seek controls. Start loads the clip, starts playback and wires the
 * buttons. The sound field holds the running playback and is null whenever nothing is playing;
 * Update and every button handler check it first. Each frame Update mirrors the playback position
 * on the slider unless the user is dragging it, and it applies the dragged position when the mouse
 * is released. Volume is read from and saved to SaveDataManager's MovieVolume.
 */
using UnityEngine;
using UnityEngine.UI;
using SelbeRio.Visual;
using SelbeRio.Interface.Events;
using SelbeRio.Events;
using SelbeRio.Interface.Navigation;

namespace SelbeRio.Interface
{
    public class AudioPlayer : MonoBehaviour
    {
        public GameObject backBtn;
        public ObjectSequence image;
        public Button playButton;
        public Button stopButton;
        public Button pauseButton;
        public Slider seekBar;
        public Slider volume;


        /// <summary>
        /// True while the user drags the seek bar, so Update stops overwriting the slider with the
        /// playback position.
        /// </summary>
        private bool seeking = false;

        private Sound.SoundManager sManager;

        private Sound.SoundClip mainClip;
        private Sound.AudibleSound sound;
        private AudioClip rAudio;

        /// <summary>
        /// This is static so it can be set before this player's Start runs. It is 1-based: 3
        /// selects image child 2 and loads "Songs/cap3".
        /// </summary>
        public static int globalIndex = 1;

        public void Start()
        {
            sManager = Sound.SoundManager.getInstance();
            image.setCurrentChildIndex(globalIndex - 1);
            rAudio = Resources.Load<AudioClip>("Songs/cap" + globalIndex);
            mainClip = sManager.addSound(rAudio, "VOICE");
            // The slider range matches the clip length, so slider values can be written straight
            // to sound.Position when seeking ends.
            seekBar.maxValue = mainClip.Length;
            Play();

            volume.onValueChanged.AddListener(doVolumeChange);
            playButton.onClick.AddListener(Play);
            pauseButton.onClick.AddListener(Pause);
            stopButton.onClick.AddListener(Stop);
            backBtn.GetOrAddComponent<MouseEventSystem>().MouseEvent += goBack;   
 
        }

        private void goBack(GameObject target, MouseEventType type)
        {
            NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.CAPITOL, string.Empty));
        }

        /// <summary>
        /// Runs when playback ends on its own. Clearing sound makes the next Play start a fresh
        /// playback from mainClip.
        /// </summary>
        private void sound_SoundComplete(Sound.AudibleSound target)
        {
            sound = null;
            playButton.gameObject.SetActive(true);
            pauseButton.gameObject.SetActive(false);
        }

        public void Pause()
        {
            if (sound == null)
            {
                resetButtons();
                return;
            }
            playButton.gameObject.SetActive(true);
            pauseButton.gameObject.SetActive(false);
            sound.Pause(false);
        }

        public void Stop()
        {
            if (sound == null)
            {
                resetButtons();
                return;
            }
            sound.Stop();
            // Dropping the reference makes the next Play create a new playback instead of resuming
            // this one.
            sound = null;
            playButton.gameObject.SetActive(true);
            pauseButton.gameObject.SetActive(false);
        }

        private void resetButtons()
        {
            playButton.gameObject.SetActive(true);
            pauseButton.gameObject.SetActive(false);
        }

        public void Play()
        {
            // A new playback takes its volume from the saved MovieVolume and subscribes to its
            // completion. An existing playback is resumed from where it was paused.
            if (sound == null)
            {
                sound = mainClip.Play();
                volume.maxValue = 1;
                volume.value = Data.SaveDataManager.getInstance().MovieVolume;
                sound.ActualVolume = volume.value;

                sound.SoundComplete += sound_SoundComplete;
            }
            else
            {
                sound.Play();
            }
            playButton.gameObject.SetActive(false);
            pauseButton.gameObject.SetActive(true);
        }

        private void doVolumeChange(float vol)
        {
            if (sound != null)
            {
                sound.ActualVolume = vol;
            }
            Data.SaveDataManager.getInstance().MovieVolume = vol;
        }

        /// <summary>
        /// Frees the clip loaded in Start when this player is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (rAudio != null)
            {
                Resources.UnloadAsset(rAudio);
            }
        }

        public void Update()
        {
            // With nothing playing, the slider is zeroed and the buttons are reset every frame.
            // This is how the UI settles after a stop or after playback completes.
            if (sound == null)
            {
                seeking = false;
                seekBar.value = 0;
                resetButtons();
                return;
            }

            if (!seeking)
            {
                seekBar.value = sound.Position;
            }

            // Seeking starts only when the press happens while the seek bar is the EventSystem's
            // selected object. The new position is applied once, on release, not while dragging.
            if (Input.GetMouseButtonDown(0))
            {
                if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == seekBar.gameObject)
                {
                    Debug.Log("should start seeking!");
                    seeking = true;
                }
            }

            if (Input.GetMouseButtonUp(0) && seeking)
            {
                Debug.Log("should stop seeking!");

                seeking = false;
                sound.Position = seekBar.value;
                // A visible pause button means playback was running before the drag, so playback
                // continues at the new position. If it was paused, it stays paused.
                if (pauseButton.gameObject.activeSelf)
                {
                    sound.Play();
                }
            }
        }
    }
}
