/*
 * Tests the main menu scene with a MainInterface wired by hand: chapter buttons, buy box, cuprins
 * panel, settings panel and message box. It also covers the hover voice, the song player and the
 * folder button that sit in the menu. StartMenu opens each test: it gives the product two
 * chapters, marks the intro as played, loads Interface and only then creates the camera and the
 * menu object. Clicks go through Host.ClickOn or Button.Click, and time passes through Player.
 * Each assertion therefore states what the menu shows after a given number of frames or seconds.
 */
using System;
using System.IO;
using SelbeRio.Data;
using SelbeRio.Events;
using SelbeRio.Interface;
using SelbeRio.Interface.Data;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Interface.UI;
using SelbeRio.Sound;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    public class MenuTests
    {
        /// <summary>The init scene's part (product config, settings), then the main menu with its buy box and
        /// message box; the intro counts as played.</summary>
        static MainInterface StartMenu()
        {
            Host.Start("Init");
            Host.Product(product =>
            {
                // Each chapter gets two entries: a MOVIE part named cap1part1 and a NONE action.
                product.chapters = new System.Collections.Generic.List<CapitolList> { new CapitolList(2), new CapitolList(2) };
                foreach (CapitolList chapter in product.chapters)
                {
                    chapter.elements[0] = new InterfaceAction(ActionType.MOVIE, "cap1part1", ActionSubType.PART);
                    chapter.elements[1] = new InterfaceAction(ActionType.NONE, "");
                }
            });
            SettingsFactory.Settings.playedIntro = true;
            SceneManager.LoadScene("Interface");
            // LoadScene finishes on the next frame, so one step is needed before the objects
            // created below belong to the Interface scene.
            Player.Step();
            // Tagged MainCamera so Camera.main finds it, and placed at z -10 so sprites at z 0 lie
            // in front of it.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);

            var go = new GameObject("INTERFACE");
            // Kept inactive while every reference is assigned, so the menu's Awake and OnEnable
            // find them set when the object is activated at the end.
            go.SetActive(false);
            MainInterface menu = go.AddComponent<MainInterface>();
            menu.interfaceSounds = new[] { Host.Clip("cap1", 1f) };
            menu.buyButton = Host.Sprite("buyButton", new Vector3(4, -3, 0));
            // The buy box and message box come from Panel, so they stay inactive until the menu
            // shows them.
            menu.buyBox = Panel<BuyBox>("BuyBox");
            menu.buyBox.questionPanel = new GameObject("question");
            menu.buyBox.codePanel = new GameObject("code");
            menu.buyBox.closeButton = Button("close");
            menu.buyBox.showActivateButton = Button("showActivate");
            menu.buyBox.activateButton = Button("activate");
            menu.messageBox = Panel<MessageBox>("MessageBox");
            menu.messageBox.yesButton = Button("yes");
            menu.messageBox.noButton = Button("no");
            menu.messageBox.okButton = Button("ok");
            menu.messageBox.textField = new GameObject("text").AddComponent<Text>();
            go.SetActive(true);
            return menu;
        }

        static T Panel<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            // AddComponent on an inactive object puts off Awake until the object is first
            // activated.
            return go.AddComponent<T>();
        }

        static Button Button(string name) { return new GameObject(name).AddComponent<Button>(); }

        /// <summary>A chapter button as the menu holds it: named capN, with a sprite child, under the pointer at x.</summary>
        static GameObject ChapterButton(int n, float x)
        {
            GameObject button = Host.Sprite("cap" + n, new Vector3(x, 0, 0));
            Host.Sprite("picture", new Vector3(x, 0, 0), button.transform);
            button.AddComponent<CapButton>();
            return button;
        }

        [Fact]
        public void TheOpenChapterOpensAndALockedOneOffersTheBuyBox()
        {
            MainInterface menu = StartMenu();
            Assert.True(menu.buyButton.activeSelf);
            GameObject first = ChapterButton(1, -3), second = ChapterButton(2, 0);
            Player.Step();
            // buyButton is active, so the program is not owned. Clicking the second chapter opens
            // the buy box, puts a grayscale effect on the button or a child, and leaves
            // currentChapterIndex at -1.
            Host.ClickOn(second);
            Assert.True(menu.buyBox.gameObject.activeSelf);
            Assert.NotNull(second.GetComponentInChildren<_2dxFX_GrayScale>());
            Assert.Equal(-1, ActionList.currentChapterIndex);
            Player.Step();
            menu.buyBox.closeButton.Click();
            // Gives the menu time after the box closes before the next click is sent.
            Player.RunFor(0.2f);
            Host.ClickOn(first);
            // The first chapter sets currentChapterIndex to 0 and loads Interface_Capitol within
            // 2.
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "Interface_Capitol", 2f));
            Assert.Equal(0, ActionList.currentChapterIndex);
        }

        /// <summary>The settings panel and its menu button, as the menu holds them.</summary>
        static SettingsCanvas SettingsPanel(MainInterface menu)
        {
            SettingsCanvas panel = Panel<SettingsCanvas>("Settings");
            panel.qualityText = new GameObject("quality").AddComponent<Text>();
            // Index 0 is the button that lowers the quality level, as the settings test's
            // assertions show.
            panel.qualityButtons = new[] { Button("less"), Button("more") };
            panel.applyButton = Button("apply");
            panel.closeButton = Button("close");
            panel.voiceVolumeSlider = new GameObject("voice").AddComponent<Slider>();
            menu.settingsCanvas = panel;
            menu.settingsButton = Host.Sprite("settings", new Vector3(-4, -3, 0));
            return panel;
        }

        [Fact]
        public void ClosingTheTableOfContentsGivesTheMenuItsClicksBack()
        {
            MainInterface menu = StartMenu();
            SettingsCanvas settings = SettingsPanel(menu);
            menu.cuprinsCanvas = Panel<CuprinsCanvas>("Cuprins");
            menu.cuprinsCanvas.closeButton = Button("closeCuprins");
            menu.cuprinsButton = Host.Sprite("cuprins", new Vector3(-2, -3, 0));
            menu.Start();

            Host.ClickOn(menu.cuprinsButton);
            Assert.True(menu.cuprinsCanvas.gameObject.activeSelf);
            Player.Step();
            menu.cuprinsCanvas.closeButton.Click();
            // Closing the cuprins panel must hand clicks back to the menu: after 0.3 the settings
            // button opens its panel.
            Assert.False(menu.cuprinsCanvas.gameObject.activeSelf);
            Player.RunFor(0.3f);
            Host.ClickOn(menu.settingsButton);
            Assert.True(settings.gameObject.activeSelf);
        }

        [Fact]
        public void TheSettingsPanelAppliesAQualityLevelAndTheVoiceVolumeReachesItsLayer()
        {
            MainInterface menu = StartMenu();
            SettingsCanvas panel = SettingsPanel(menu);
            menu.Start();
            // The test expects a starting level above 0, since it reads
            // QualitySettings.names[level - 1].
            int level = QualitySettings.GetQualityLevel();

            Host.ClickOn(menu.settingsButton);
            Assert.True(panel.gameObject.activeSelf);
            // One click lowers the shown level only: with a starting level of 3 the text shows
            // names[2], but QualitySettings changes only on apply.
            panel.qualityButtons[0].Click();
            Assert.Equal(QualitySettings.names[level - 1], panel.qualityText.text);
            panel.voiceVolumeSlider.value = 0.25f;
            // The voice volume reaches the VOICE layer as soon as the slider moves, before apply.
            Assert.Equal(0.25f, SoundManager.getInstance().getLayerByName("VOICE").Volume);
            panel.applyButton.Click();
            Player.RunFor(0.3f);
            // Apply stores the level in both QualitySettings and the saved settings, closes the
            // panel and turns mouse capture back on.
            Assert.Equal(level - 1, QualitySettings.GetQualityLevel());
            Assert.Equal(level - 1, SettingsFactory.Settings.QualityLevel);
            Assert.False(panel.gameObject.activeSelf);
            Assert.True(MouseEventProccessor.Instance.captureEvents);
        }

        [Fact]
        public void TheMessageBoxAnswersYesOrNoAndTimesOutAsNo()
        {
            MainInterface menu = StartMenu();
            MessageBox box = menu.messageBox;
            MessageBox.MessageBoxButton? answer = null;
            box.Activate(MessageBox.MessageBoxType.YES_NO, "Keep?", 0);
            box.MessageBoxButtonPressed += pressed => answer = pressed;
            // While the box is open captureEvents is off, and the YES_NO type hides the ok button.
            Assert.False(MouseEventProccessor.Instance.captureEvents);
            Assert.False(box.okButton.gameObject.activeSelf);
            box.yesButton.Click();
            Player.Step();
            Assert.Equal(MessageBox.MessageBoxButton.YES, answer);
            Assert.False(box.gameObject.activeSelf);
            Assert.True(MouseEventProccessor.Instance.captureEvents);

            answer = null;
            // %T% is replaced by the seconds left: 3 at first and 1 after 2.05 seconds. When the
            // timeout passes with no click, the answer is NO.
            box.Activate(MessageBox.MessageBoxType.YES_NO_TIMEOUT, "Back in %T% s", 3);
            // Any handler left from the first round writes the same local, so answer shows the
            // button either way.
            box.MessageBoxButtonPressed += pressed => answer = pressed;
            Assert.Equal("Back in 3 s", box.textField.text);
            Player.RunFor(2.05f);
            Assert.Equal("Back in 1 s", box.textField.text);
            Assert.Null(answer);
            Player.RunFor(1.1f);
            Assert.Equal(MessageBox.MessageBoxButton.NO, answer);
        }

        [Fact]
        public void TheHoverVoiceSaysTheClipNamedLikeItsObject()
        {
            StartMenu();
            GameObject button = Host.Sprite("cap1", Vector3.zero);
            button.AddComponent<NameSayer>();
            Player.MoveMouseTo(new Vector3(5, 5, 0));
            // Two frames with the pointer away from the sprite give a start with nothing hovered.
            Player.RunFrames(2);
            SoundManager sounds = SoundManager.getInstance();
            // The clip is looked up on the VOICE layer by the object's name, cap1. It plays while
            // the pointer is over the sprite and stops when the pointer leaves.
            SoundClip voice = sounds.getLayerByName("VOICE").getSoundByName("cap1");
            Player.MoveMouseTo(Vector3.zero);
            Player.Step();
            Assert.True(sounds.IsPlaying(voice));
            Player.MoveMouseTo(new Vector3(5, 5, 0));
            Player.Step();
            Assert.False(sounds.IsPlaying(voice));
        }

        [Fact]
        public void TheSongPlayerPlaysPausesAndStops()
        {
            StartMenu();
            // Set before the player is activated. With globalIndex 2 the player shows cover child
            // 1 and plays the VOICE clip cap2, as asserted below.
            AudioPlayer.globalIndex = 2;
            var go = new GameObject("SongPlayer");
            go.SetActive(false);
            AudioPlayer player = go.AddComponent<AudioPlayer>();
            player.backBtn = Host.Sprite("back", new Vector3(-5, 3, 0));
            player.image = Host.Sequence("covers", 3);
            player.playButton = Button("play");
            player.pauseButton = Button("pause");
            player.stopButton = Button("stop");
            player.seekBar = new GameObject("seek").AddComponent<Slider>();
            player.volume = new GameObject("volume").AddComponent<Slider>();
            go.SetActive(true);
            Player.RunFor(0.3f);
            SoundClip song = SoundManager.getInstance().getLayerByName("VOICE").getSoundByName("cap2");
            Assert.Equal(1u, player.image.CurrentChildIndex);
            Assert.True(SoundManager.getInstance().IsPlaying(song));
            // After 0.3 of playing, the seek bar has moved past 0.2.
            Assert.True(player.seekBar.value > 0.2f);

            player.pauseButton.Click();
            Player.Step();
            // The seek bar must hold the paused value through 0.3 of running, then move on again
            // after play.
            float at = player.seekBar.value;
            Player.RunFor(0.3f);
            Assert.Equal(at, player.seekBar.value);
            Assert.True(player.playButton.gameObject.activeSelf);
            player.playButton.Click();
            Player.RunFor(0.2f);
            Assert.True(player.seekBar.value > at);

            player.stopButton.Click();
            Player.Step();
            Assert.False(SoundManager.getInstance().IsPlaying(song));
            // Stop ends the clip and sets the seek bar back to 0.
            Assert.Equal(0f, player.seekBar.value);
        }

        [Fact]
        public void TheFolderButtonAsksExplorerToOpenTheFolderBesideTheDataOrHidesInTheDemo()
        {
            StartMenu();
            // Host.Explorer returns a function giving the folder that a click asked to have
            // opened.
            Func<string> opened = Host.Explorer();
            GameObject folder = Host.Sprite("folder", new Vector3(2, 2, 0)), demoHidden = Host.Sprite("folderHidden", new Vector3(-2, 2, 0));
            Host.Make<FolderButton>(folder, button => button.hideInDemo = false);
            // Added with hideInDemo left as it is; one step later this button is hidden.
            demoHidden.AddComponent<FolderButton>();
            Player.Step();
            Assert.False(demoHidden.activeSelf);
            Host.ClickOn(folder);
            // The expected folder is Resurse, joined with a backslash to the full path of the
            // folder above Application.dataPath.
            Assert.Equal(Path.GetFullPath(Application.dataPath + "/..") + "\\Resurse", opened());
        }
    }
}
