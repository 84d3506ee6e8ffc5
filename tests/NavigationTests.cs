// How the app moves between scenes: a chapter's play list run from the chapter screen through the
// video player and the games, the video player's buttons, the difficulty choice and the game close
// button. Each scene is built, as the app's scene would hold it, when it loads.
using System;
using System.Collections.Generic;
using SelbeRio.Interface;
using SelbeRio.Interface.CapitolInterface;
using SelbeRio.Interface.DebugUtils;
using SelbeRio.Interface.Events;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Interface.Video;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Program.Tests
{
    public class NavigationTests : IDisposable
    {
        /// <summary>
        /// Objects of the most recently built scene, set by Build on each load. Tests reach the
        /// chapter screen, the video player buttons, the difficulty buttons, the game and its close
        /// button through these fields.
        /// </summary>
        CapitolInterface capitol;
        Element[] elements;
        Button skip, restart, back, next;
        MainGameScript game;
        GameObject close, medie, mare;
        /// <summary>
        /// Copied into the chapter screen when Interface_Capitol is built, so a test must set it
        /// before that scene loads.
        /// </summary>
        bool skipNoneVisual;

        /// <summary>
        /// xUnit creates a new instance for each test and disposes it afterwards, so Build stays on
        /// the static sceneLoaded event for one test only. Without Dispose, earlier instances would
        /// also build into every later test's scenes.
        /// </summary>
        public NavigationTests() { SceneManager.sceneLoaded += Build; }

        public void Dispose() { SceneManager.sceneLoaded -= Build; }

        [Fact]
        public void ChapterPlayListRunsFromTheChapterScreen()
        {
            Host.Start();
            var config = new GameObject("CONFIG_DEBUG");
            // The config object stays inactive while ProductConfig gets its chapters, so the
            // component starts with the list already assigned.
            config.SetActive(false);
            // Six entries, two of them NONE. Build's chapter screen has four elements, so
            // elements[2] is lesson2 and elements[3] is game2.
            var chapter = new CapitolList(6) { elements = new[] { Lesson(1), Game(1), None(), Lesson(2), Game(2), None() } };
            config.AddComponent<ProductConfig>().chapters = new List<CapitolList> { chapter };
            config.SetActive(true);
            ActionList.currentChapterIndex = 0; // as the chapter button "cap1" does
            ActionList.currentChapter.Reset();
            // A START navigation event with CAPITOL as target is what loads Interface_Capitol
            // here.
            NavigationEventSystem.getInstance().dispatchNavivigationStartEvent(new NavigationEventParams(NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.CAPITOL));
            Open("Interface_Capitol");
            Assert.Same(elements[0], capitol.ActiveELement);

            Host.ClickOn(elements[2].gameObject);
            Assert.Same(elements[2], capitol.ActiveELement);
            Assert.Equal(elements[2].transform.position, capitol.indicator.transform.position);
            // Play starts from the clicked element: lesson2 is movie c1l2, so the url is c1l2.mp4,
            // and the list then goes on to cap1game2.
            Host.ClickOn(capitol.playButton);
            Open("VideoPlayer");
            Assert.Equal("c1l2.mp4", Movie());
            Open("cap1game2");

            // die(1) ends the game and moves to the video player, here with c1o2g.mp4.
            game.die(1);
            Open("VideoPlayer");
            Assert.Equal("c1o2g.mp4", Movie());
            // The continue button shows only after a wait of up to 10. Clicking it returns to the
            // chapter with game2 active and the indicator's game object shown.
            Assert.True(Player.RunUntil(() => next.isActiveAndEnabled, 10));
            next.Click();
            Open("Interface_Capitol");
            Assert.Same(elements[3], capitol.ActiveELement);
            Assert.True(((InterfaceIndicator)capitol.indicator).indicators[1].activeSelf);
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void VideoPlayerButtonsGoBackSkipAndRestart()
        {
            Host.Start();
            Host.Chapter(0, Lesson(1), Game(1), None());
            // ProccessAction(false) on a fresh chapter runs its first entry, Lesson(1), so the
            // video player opens without the chapter screen.
            ActionList.currentChapter.ProccessAction(false);
            Open("VideoPlayer");
            // Back from the video returns to the chapter screen with the first element active.
            back.Click();
            Open("Interface_Capitol");
            Assert.Same(elements[0], capitol.ActiveELement);

            Host.ClickOn(capitol.playButton);
            Open("VideoPlayer");
            skip.Click();
            Open("cap1game1");

            game.die(1);
            Open("VideoPlayer");
            // After a game ends, the restart button starts hidden and appears within 10; it
            // reloads the same game scene.
            Assert.False(restart.gameObject.activeSelf);
            Assert.True(Player.RunUntil(() => restart.isActiveAndEnabled, 10));
            restart.Click();
            Open("cap1game1");
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void NonVisualMovieFollowsTheLessonAndTheChapterScreenSkipsIt()
        {
            Host.Start();
            // Set before any Interface_Capitol load, so Build copies it into the chapter screen.
            skipNoneVisual = true;
            Host.Chapter(0, Lesson(1), new InterfaceAction(ActionType.MOVIE, "c1n1", ActionSubType.NON_VISUAL), Lesson(2));
            ActionList.currentChapter.ProccessAction(false);
            Open("VideoPlayer");
            // After lesson 1 the video player goes on to the non-visual movie c1n1 inside the same
            // scene. Half its length later, VideoPlayer is still the active scene.
            Assert.True(Player.RunUntil(() => Movie() == "c1n1.mp4", 10));
            Player.RunFor(VideoPlayer.movieLength / 2);
            Assert.Equal("VideoPlayer", SceneManager.GetActiveScene().name);

            back.Click();
            Open("Interface_Capitol");
            // The chapter screen passes over the NON_VISUAL entry: elements[2] is lesson2, and
            // play opens c1l2.mp4.
            Assert.Same(elements[2], capitol.ActiveELement);
            Host.ClickOn(capitol.playButton);
            Open("VideoPlayer");
            Assert.Equal("c1l2.mp4", Movie());
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void AMovieOnThePlayListWithNoChapterChosenEndsInItsTargetScene()
        {
            Host.Start();
            // No chapter is chosen, so the video player ends in the movie's target scene, the
            // second argument.
            MovieConfig.Create("c1l1.mp4", "Interface_Capitol", string.Empty, true, true, false, false, true);
            SceneManager.LoadScene("VideoPlayer");
            Open("Interface_Capitol");
        }

        [Fact]
        public void DifficultyChoiceMovesTheListOn()
        {
            Host.Start();
            // Starts from 0 so the click on mare shows: it sets SelectedDifficulty to 1 and moves
            // the list on to cap1game2, the entry after the difficulty choice.
            DificultyLevel.SelectedDifficulty = 0;
            Host.Chapter(0, Lesson(1), new InterfaceAction(ActionType.PLAYLIST, "dificultate2", ActionSubType.GAME_DIFICULTY), Game(2), None());
            // Index 1 is the GAME_DIFICULTY entry. Its scene, dificultate2, is filled by Build's
            // StartsWith("dificultate") branch.
            ActionList.currentChapter.currentIndex = 1;
            ActionList.currentChapter.ProccessAction(false);
            Open("dificultate2");
            Host.ClickOn(mare);
            Open("cap1game2");
            Assert.Equal(1, DificultyLevel.SelectedDifficulty);
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void GameCloseButtonReturnsToTheChapter()
        {
            Host.Start();
            Host.Chapter(0, Lesson(1), Game(1), None(), Lesson(2), Game(2), None());
            // Index 4 of the six entries is Game(2), so cap1game2 opens. Its close button returns
            // to the chapter with elements[2], lesson2, active.
            ActionList.currentChapter.currentIndex = 4;
            ActionList.currentChapter.ProccessAction(false);
            Open("cap1game2");
            Host.ClickOn(close);
            Open("Interface_Capitol");
            Assert.Same(elements[2], capitol.ActiveELement);
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void GameControlRestartsTheChapterGameThatEnded()
        {
            Host.Start();
            // Chapter index 3 and the game cap4game5 give the video c4o5g.mp4 after die(1).
            Host.Chapter(3, Lesson(1), new InterfaceAction(ActionType.PLAYLIST, "cap4game5"), None());
            ActionList.currentChapter.currentIndex = 1;
            ActionList.currentChapter.ProccessAction(false);
            Open("cap4game5");
            game.die(1);
            Open("VideoPlayer");
            Assert.Equal("c4o5g.mp4", Movie());
            // GameControl is made in the video player scene after the game ends; its restart
            // sprite reloads cap4game5.
            GameControl control = Host.Make<GameControl>("GameControl", c =>
            {
                c.continueButton = Host.Sprite("continueGame", new Vector3(-2, -3, 0));
                c.restartButton = Host.Sprite("restartGame", new Vector3(2, -3, 0));
            });
            Player.Step();
            Host.ClickOn(control.restartButton);
            Open("cap4game5");
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void TheDebugIndicatorShowsHowTheGameOpenedByADebugButtonEnded()
        {
            // States 1 and 0 each run from a fresh Host.Start. The indicator must be green after
            // die(1) and red after die(0).
            foreach (int state in new[] { 1, 0 })
            {
                Host.Start("DebugMenu");
                Host.Product();
                Host.Chapter(0, Game(1), None());
                var button = new GameObject("cap1game1");
                // The button stays inactive until its label child, Button and DebugSceneButton are
                // all in place, so DebugSceneButton starts with them present.
                button.SetActive(false);
                new GameObject("label").AddComponent<Text>().transform.SetParent(button.transform, false);
                button.AddComponent<Button>();
                button.AddComponent<DebugSceneButton>();
                button.SetActive(true);
                button.GetComponent<Button>().Click();
                Open("cap1game1");
                game.die(state);
                Open("VideoPlayer");
                // The return to DebugMenu is done by hand, and the step lets the load finish
                // before the indicator is made.
                SceneManager.LoadScene("DebugMenu");
                Player.Step();
                DebugBuildStateIndicator indicator = Host.Make<DebugBuildStateIndicator>("Indicator", i => i.sRenderer = i.gameObject.AddComponent<SpriteRenderer>());
                Player.Step();
                Assert.Equal(state == 1 ? new Color(0, 1, 0) : new Color(1, 0, 0), indicator.sRenderer.color);
            }
        }

        /// <summary>
        /// Lesson n is the MOVIE part c1l&lt;n&gt;, which plays as c1l&lt;n&gt;.mp4.
        /// </summary>
        static InterfaceAction Lesson(int n) { return new InterfaceAction(ActionType.MOVIE, "c1l" + n, ActionSubType.PART); }

        /// <summary>
        /// Game n is the PLAYLIST entry cap1game&lt;n&gt;, which is also the name of the scene that
        /// loads.
        /// </summary>
        static InterfaceAction Game(int n) { return new InterfaceAction(ActionType.PLAYLIST, "cap1game" + n); }

        static InterfaceAction None() { return new InterfaceAction(ActionType.NONE, string.Empty); }

        static void Open(string scene)
        {
            // Waits through RunUntil with a limit of 30 and names the scene in the failure
            // message.
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == scene, 30), scene + " did not load");
        }

        /// <summary>
        /// The url of the VideoPlayer that FindObjectOfType returns.
        /// </summary>
        static string Movie() { return UnityEngine.Object.FindObjectOfType<VideoPlayer>().url; }

        // What each scene holds: a camera, and the chapter screen, the video player, the difficulty
        // choice or a game with its close button.
        void Build(Scene scene, LoadSceneMode mode)
        {
            // Every loaded scene gets a camera tagged MainCamera at z -10 before the branches
            // below add that scene's own objects.
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.transform.position = new Vector3(0, 0, -10);
            cam.AddComponent<Camera>();
            if (scene.name == "Interface_Capitol")
            {
                capitol = new GameObject("CapitolInterface").AddComponent<CapitolInterface>();
                var cap = new GameObject("cap1");
                // cap stays inactive here and reaches the chapter screen through capitols. Its
                // four elements sit at x -3, -1, 1 and 3 with IDs 1, 1, 2 and 2.
                cap.SetActive(false);
                elements = new[] { Element(cap, "lesson1", CapElementType.LESSON, 1, -3), Element(cap, "game1", CapElementType.GAME, 1, -1),
                                   Element(cap, "lesson2", CapElementType.LESSON, 2, 1), Element(cap, "game2", CapElementType.GAME, 2, 3) };
                var indicator = new GameObject("Indicator").AddComponent<InterfaceIndicator>();
                // Index 0 is the lesson object and index 1 the game object; the first test checks
                // index 1 after a game.
                indicator.indicators = new[] { new GameObject("lesson"), new GameObject("game") };
                capitol.indicator = indicator;
                capitol.capitols = new[] { cap };
                capitol.playButton = Host.Sprite("play", new Vector3(0, -3, 0));
                capitol.backButton = Host.Sprite("back", new Vector3(0, 3, 0));
                capitol.capitolInterfaceSounds = new AudioClip[0];
                capitol.skipNoneVisual = skipNoneVisual;
            }
            else if (scene.name == "VideoPlayer")
            {
                FullscreenPlayer player = new GameObject("FullscreenPlayer").AddComponent<FullscreenPlayer>();
                // The player's buttons are also kept in fields so tests can click them.
                player.skipButton = skip = new GameObject("skip").AddComponent<Button>();
                player.restartButton = restart = new GameObject("restart").AddComponent<Button>();
                player.backButton = back = new GameObject("back").AddComponent<Button>();
                player.continueButton = next = new GameObject("continue").AddComponent<Button>();
            }
            else if (scene.name.StartsWith("dificultate"))
            {
                var selector = new GameObject("DificultySelector").AddComponent<DificultySelector>();
                selector.medieButton = medie = Host.Sprite("medie", new Vector3(-2, 0, 0));
                selector.mareButton = mare = Host.Sprite("mare", new Vector3(2, 0, 0));
            }
            else if (scene.name.StartsWith("cap"))
            {
                // Any scene whose name starts with cap, such as cap1game2 or cap4game5, is built
                // as a game. Interface_Capitol is caught by the first branch.
                game = new GameObject("Game").AddComponent<MainGameScript>();
                close = Host.Sprite("close", new Vector3(4, 3, 0));
                close.AddComponent<GameCloseButton>();
            }
        }

        static Element Element(GameObject chapter, string name, CapElementType type, int id, float x)
        {
            // Each element is a sprite made a child of the chapter object, with its type and
            // ElementID set after AddComponent.
            Element e = Host.Sprite(name, new Vector3(x, 0, 0), chapter.transform).AddComponent<Element>();
            e.type = type;
            e.ElementID = id;
            return e;
        }
    }
}
