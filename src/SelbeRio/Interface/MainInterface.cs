/*
 * Drives the main menu scene. Awake reads the shared settings, resets the chapter index and shows
 * the buy button only for trial copies. Start first passes a disc check, then either plays the
 * intro once or wires up the update indicator and the settings, table-of-contents and buy panels.
 * activeCanvas tracks one open panel at a time: opening another hides the current one, and each
 * panel's ElementClosed clears it after a short delay. Settings changes come back through
 * settingsChange, which loads the DRM scene on purchase and pushes volumes to the sound layers.
 */
using SelbeRio.Common;
using SelbeRio.Data;
using SelbeRio.Dialogs;
using SelbeRio.Events;
using SelbeRio.Interface.Events;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Interface.Navigation;
using SelbeRio.Interface.Standalone;
using SelbeRio.Interface.UI;
using SelbeRio.Interface.UI.DRM;
using SelbeRio.Sound;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace SelbeRio.Interface
{

    public class MainInterface : MonoBehaviour
    {
        public bool hasIntro = true;

        public GameObject cuprinsButton;
        public GameObject settingsButton;

        public SettingsCanvas settingsCanvas;
        public MessageBox messageBox;
        public CuprinsCanvas cuprinsCanvas;

        public GameObject versionIndicator;

        /// <summary>
        /// Static, so the trial or full state outlives this scene; settingsChange compares it with
        /// the stored setting so it reacts only to the switch from trial to owned.
        /// </summary>
        public static bool ownsGame;
        public ISettings settings;

        /// <summary>
        /// The panel currently on screen, or null; every open handler hides it before showing its
        /// own panel, so panels never stack.
        /// </summary>
        [HideInInspector]
        public InterfaceCanvasElement activeCanvas;

        /// <summary>
        /// When true on a mobile platform, the intro is played as a streaming-assets movie instead
        /// of a normal one.
        /// </summary>
        public bool introIsOffline = false;

        /// <summary>
        /// The resolution in effect before a change, kept so resolutionAnswer can switch back to
        /// it.
        /// </summary>
        private Resolution oldResolution;

        public BuyBox buyBox;
        public GameObject buyButton;

        public AudioClip[] interfaceSounds;

        void Awake()
        {
            // Settings must be fetched first, because the ownership check and the event
            // subscription below read them.
            settings = SettingsFactory.Settings;
            // Reset to -1 on every menu load; MainGameScript adds one to this index when it names
            // outcome movies.
            ActionList.currentChapterIndex = -1;
            ownsGame = settings.OwnsFullVersion;
            buyButton.SetActive(!ownsGame);
            settings.SettingsChanged += settingsChange;
            buyButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += showBuyBox;
        }


        /// <summary>
        /// Any button on the disc-check message quits, because Start returned before wiring the
        /// menu.
        /// </summary>
        void noSecurityMessageBoxAnswer(MessageBox.MessageBoxButton pressed)
        {
            Application.Quit();
        }

        public void showDemoBox()
        {
            showBuyBox(null, MouseEventType.CLICK);
        }

        void settingsChange(SettingsType type)
        {
            if (type == SettingsType.OWNS_FULL_VERSION)
            {
                // The ownsGame guard loads the DRM scene only on the first change from trial to
                // owned, not on every later ownership event.
                if (settings.OwnsFullVersion && !ownsGame)
                {
                    ownsGame = true;
                    SceneManager.LoadScene("DRM");
                }
            }
            if (type == SettingsType.BACKGROUND_VOLUME)
            {
                SoundManager.getInstance().getLayerByName("BACKGROUND").Volume = settings.backgroundVolume;
            }
            if (type == SettingsType.SFX_VOLUME)
            {
                SoundManager.getInstance().getLayerByName("SFX").Volume = settings.sfxVolume;
            }
            if (type == SettingsType.VOICE_VOLUME)
            {
                SoundManager.getInstance().getLayerByName("VOICE").Volume = settings.voiceVolume;
            }
        }

        public void Start()
        {
            Navigator.getInstance();
            // Skipped when Security reports an earlier check; on failure only the message box is
            // set up and Start returns early.
            if (!Security.alreadyChecked)
            {
                if (!Security.checkSecurity())
                {
                    activeCanvas = messageBox;
                    messageBox.Activate(MessageBox.MessageBoxType.OK, "Vă rugăm să introduceţi CD-ul şi să reporniţi aplicaţia.", 0);
                    messageBox.MessageBoxButtonPressed += noSecurityMessageBoxAnswer;
                    return;
                }
            }
            // While the intro still has to play, none of the menu listeners below are wired in
            // this Start.
            if (!settings.playedIntro && hasIntro)
            {
                openIntro();
            }
            else
            {
                // Adds the interface voice clips to the VOICE layer, where NameSayer looks clips
                // up by object name.
                SoundManager.getInstance().addSounds(interfaceSounds, SoundManager.getInstance().getLayerByName("VOICE"));
                if (versionIndicator != null)
                {
                    // The indicator appears only when the server has a newer version. A UI Button
                    // gets an onClick listener; any other object gets a MouseEventSystem click
                    // handler.
                    if (VersionCheck.State == VersionCheckState.NEWER_ON_SERVER)
                    {
                        versionIndicator.SetActive(true);
                        Button btn = versionIndicator.GetComponent<Button>();
                        if (btn != null)
                        {
                            btn.onClick.AddListener(doUpdateClick);
                        }
                        else
                        {
                            versionIndicator.GetOrAddComponent<MouseEventSystem>().MouseEvent += versionMouseEvent;
                        }
                        // With promptForUpdate on, the update question opens at once instead of
                        // waiting for a click on the indicator.
                        if (settings.promptForUpdate)
                        {
                            doUpdateClick();
                        }
                    }
                    else
                    {
                        versionIndicator.SetActive(false);
                    }
                }
                if (settingsButton != null && settingsCanvas != null)
                {
                    settingsButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += settingsButtonClick;
                    settingsCanvas.ElementClosed += uiElementClosed;
                }

                if (cuprinsCanvas != null)
                {
                    cuprinsCanvas.ElementClosed += uiElementClosed;
                }

                // Unlike the other panels, buyBox is subscribed without a null check, so it must
                // be assigned in the scene.
                buyBox.ElementClosed += uiElementClosed;

                if (cuprinsButton != null)
                {
                    cuprinsButton.GetOrAddComponent<MouseEventSystem>().MouseEvent += cuprinsClicked;
                }

                if (ActionList.trialEnd)
                {
                    // Cleared before the box opens, so the buy prompt appears only once for each
                    // trial end.
                    ActionList.trialEnd = false;
                    showBuyBox(null, MouseEventType.CLICK);
                }
            }
        }


        void openIntro()
        {
            // An empty sceneToLoad means the Navigator has no pending scene load; otherwise the
            // intro waits for it to finish.
            if (Navigator.getInstance().sceneToLoad == string.Empty)
            {
                MovieConfig.MovieType mvtype = MovieConfig.MovieType.NORMAL;
                if (Application.isMobilePlatform && introIsOffline)
                {
                    mvtype = MovieConfig.MovieType.STREAMING_ASSETS;
                }
                // The arguments in order are: target and previous scene "Interface", skippable,
                // loading screen, no control UI, no restart or continue, no action-list
                // navigation, and the chosen movie type.
                MovieConfig.Create("intro.mp4", "Interface","Interface" ,true, true,false,false,false,mvtype);
                // Marked as played before the movie runs, so the intro is not shown again even if
                // it is skipped.
                settings.playedIntro = true;
                NavigationEventParams parms = new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.MOVIE, "intro");
                NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(parms);
            }
            else
            {
                StartCoroutine(checkLoadedForIntro());
            }
        }

        /// <summary>
        /// Checks once at each frame end until the pending load is done, then retries openIntro,
        /// which now takes its first branch.
        /// </summary>
        IEnumerator checkLoadedForIntro()
        {
            while (Navigator.getInstance().sceneToLoad != string.Empty)
            {
                yield return new WaitForEndOfFrame();
            }
            openIntro();
        }

        void doAutoPlay(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                if (Navigator.getInstance().sceneToLoad == string.Empty)
                {
                    ActionList.currentChapter.ProccessAction(false);

                }
            }
        }

        void versionMouseEvent(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                doUpdateClick();
            }
        }

        void doUpdateClick()
        {
            // activeCanvas points at the message box so the panel handlers treat it as the open
            // element; updateDownloadAnswer clears it again.
            activeCanvas = messageBox;
            messageBox.Activate(MessageBox.MessageBoxType.YES_NO, "Dorești să descarci ultima versiune? (Applicația se va închide.)", 0);
            messageBox.MessageBoxButtonPressed += updateDownloadAnswer;
        }

        void updateDownloadAnswer(MessageBox.MessageBoxButton pressed)
        {
            activeCanvas = null;
            // Yes keeps the automatic prompt on, opens the update page and quits. Any other button
            // turns the automatic prompt off for later starts, though the indicator stays
            // clickable.
            if (pressed == SelbeRio.Interface.UI.MessageBox.MessageBoxButton.YES)
            {
                settings.promptForUpdate = true;
                Application.OpenURL(VersionCheck.updateURL);
                Application.Quit();
            }
            else
            {
                settings.promptForUpdate = false;
            }

        }

        /// <summary>
        /// Only clicks open the box; showDemoBox passes a null target and CLICK to open it from
        /// code.
        /// </summary>
        public void showBuyBox(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                if (activeCanvas != null)
                {
                    activeCanvas.gameObject.SetActive(false);
                }

                // Mouse capture stays off while the buy box is open, and doUIElementClosed turns
                // it back on when the box closes. The table-of-contents and settings panels leave
                // capture as it is.
                MouseEventProccessor.Instance.captureEvents = false;
                activeCanvas = buyBox;
                buyBox.Activate();
            }
        }

        void cuprinsClicked(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                if (activeCanvas != null)
                {
                    activeCanvas.gameObject.SetActive(false);
                }
                activeCanvas = cuprinsCanvas;
                cuprinsCanvas.Activate();
            }
        }

        void resolutionChangeRequested(string newRes)
        {
            settingsCanvas.closeMe();
            Resolution newResolution = StringUtils.stringToResolution(newRes);
            // The actual screen resolution is read before switching, so resolutionAnswer can
            // restore it on any answer other than Yes.
            oldResolution = settings.getActualCurrentResolution();
            Screen.SetResolution(newResolution.width, newResolution.height, settings.isFullScreen);
            // The camera aspect gets the same width and height, so the view matches the new screen
            // size.
            OBNORIXCam.Instance.updateAspect(newResolution.width, newResolution.height);
            activeCanvas = messageBox;
            // Shows a Yes/No box with a 15-second timeout.
            messageBox.Activate(MessageBox.MessageBoxType.YES_NO_TIMEOUT, "Dorești să păstrezi această rezoluție?\r\nÎn %T% secunde vei reveni la rezoluția anterioară.", 15);
            messageBox.MessageBoxButtonPressed += resolutionAnswer;
        }

        void resolutionAnswer(MessageBox.MessageBoxButton pressed)
        {
            activeCanvas = null;
            if (pressed == SelbeRio.Interface.UI.MessageBox.MessageBoxButton.YES)
            {
                // Stores the resolution the screen actually reports, not the requested string.
                settings.resolution = settings.getActualCurrentResolution();
            }
            else
            {
                Screen.SetResolution(oldResolution.width, oldResolution.height, settings.isFullScreen);
                OBNORIXCam.Instance.updateAspect(oldResolution.width, oldResolution.height);
            }
        }


        void uiElementClosed(InterfaceCanvasElement element)
        {
            StartCoroutine(doUIElementClosed());
        }

        /// <summary>
        /// Waits two frame ends before turning capture back on and clearing activeCanvas, so input
        /// from the frame that closed the panel does not reach the scene's mouse handlers.
        /// </summary>
        IEnumerator doUIElementClosed()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            MouseEventProccessor.Instance.captureEvents = true;
            activeCanvas = null;
        }

        void settingsButtonClick(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                if (activeCanvas != null)
                {
                    activeCanvas.gameObject.SetActive(false);
                }
                activeCanvas = settingsCanvas;
                settingsCanvas.Activate();
            }
        }
    }
}
