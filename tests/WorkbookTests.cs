// The workbook ("Caiet{n}" scenes): the page viewer turns pages and jumps to chapters and pages, each
// page shows its game, worksheet and film buttons, a game goes through its intro movie and comes back
// to the saved page, a film plays and returns, a worksheet opens in explorer, and the demo stops at
// its page limit with the buy box.
using System;
using System.IO;
using SelbeRio.Interface;
using SelbeRio.Interface.UI;
using SelbeRio.Interface.Video;
using SelbeRio.Interface.VirtualRevista;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test hooks Build on sceneLoaded in the
    /// constructor and unhooks it in Dispose. While hooked, every scene the test loads, whether the
    /// workbook, the video player or a game, is filled with its objects by Build.
    /// </summary>
    public class WorkbookTests : IDisposable
    {
        // Page 2 holds a game (first button), a worksheet (second button) and a film; page 4 a game
        // (second button); page 0 nothing.
        const string Chapters = "{\"chapterDefinitions\":[{\"pageIndex\":0,\"games\":[\"\",\"\"],\"workSheets\":[\"\",\"\"]},"
            + "{\"pageIndex\":2,\"games\":[\"cap1caiet3game5\",\"\"],\"workSheets\":[\"\",\"c3fisa1.pdf\"],\"documentaryName\":\"c3doc1\",\"isChapter\":true},"
            + "{\"pageIndex\":4,\"games\":[\"\",\"cap1caiet3game6\"],\"workSheets\":[\"\",\"\"]}]}";

        /// <summary>
        /// Set again by BuildBook and Build each time a scene loads, so after a scene change they
        /// point at the new scene's objects.
        /// </summary>
        VirtualRevista revista;
        BookManager book;
        RectTransform navItem;
        Button skip;
        Sheet game;

        /// <summary>
        /// An empty game script, added to every scene other than Caiet3 and VideoPlayer, so a test
        /// can call die on it.
        /// </summary>
        class Sheet : Scripts.InterfaceCaiet3.MainGameScript<int> { }

        public WorkbookTests() { SceneManager.sceneLoaded += Build; }

        public void Dispose() { SceneManager.sceneLoaded -= Build; }

        [Fact]
        public void PagesTurnAndJumpToAChapterOrAPageAndEachPageShowsItsButtons()
        {
            Open();
            // Page sprites are named after their two page numbers; the first double page is 0_1,
            // and page 0 shows no buttons.
            Assert.Equal("0_1", Page());
            Assert.False(book.gameButtons[0].activeSelf);
            Assert.False(book.documentaryButton.activeSelf);
            Host.ClickOn(revista.nextBtn[0]);
            Assert.Equal("2_3", Page());
            Assert.Equal("2", revista.pageNumberField.text);
            Assert.True(book.gameButtons[0].activeSelf);
            Assert.False(book.gameButtons[1].activeSelf);
            Assert.False(book.workSheetsButtons[0].activeSelf);
            Assert.True(book.workSheetsButtons[1].activeSelf);
            Assert.True(book.documentaryButton.activeSelf);

            Host.ClickOn(revista.nextChapterBtns[0]);
            Assert.Equal("4_5", Page());
            Assert.False(book.gameButtons[0].activeSelf);
            Host.ClickOn(revista.prevChapterBtns[0]);
            Assert.Equal("0_1", Page());
            // Typing 3 must land on the double page that holds it, 2_3, while the field shows its
            // left page, 2.
            revista.pageNumberField.text = "3";
            revista.pageNumberField.onEndEdit.Invoke("3");
            Assert.Equal("2_3", Page());
            Assert.Equal("2", revista.pageNumberField.text);
            // No exception may have been recorded along the way.
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void TheLastDoublePageKeepsItsLeftPageAndItsButtonsPastTheEnd()
        {
            Open();
            Host.ClickOn(revista.nextChapterBtns[0]);
            Assert.Equal("4", revista.pageNumberField.text);
            // Next on the last double page, 4_5, must leave it in place with its left page number
            // 4.
            Host.ClickOn(revista.nextBtn[0]);
            Assert.Equal("4", revista.pageNumberField.text);
            Assert.True(book.gameButtons[1].activeSelf);
            // Page 31 lies past the end, so the book must stay at 4_5 with only page 4's second
            // game button shown.
            revista.pageNumberField.text = "31";
            revista.pageNumberField.onEndEdit.Invoke("31");
            Assert.Equal("4_5", Page());
            Assert.Equal("4", revista.pageNumberField.text);
            Assert.True(book.gameButtons[1].activeSelf);
            Assert.False(book.gameButtons[0].activeSelf);
        }

        [Fact]
        public void APagePreviewsAndOpensItsCloseUpWhileTheNavigationSlidesAway()
        {
            Open();
            Host.ClickOn(revista.nextBtn[0]);
            // Hovering the second page collider on double page 2_3 must show the preview 2_2, and
            // clicking it must open the detail view with the same sprite.
            Player.MoveMouseTo(revista.pageColliders[1].transform.position);
            Player.Step();
            Assert.True(revista.previewFrame.activeSelf);
            Assert.Equal("2_2", revista.previewImage.sprite.name);
            Host.ClickOn(revista.pageColliders[1]);
            Assert.True(revista.detailViewHolder.activeSelf);
            Assert.Equal("2_2", revista.detailView.sprite.name);
            Player.RunFor(0.3f);
            // After 0.3 seconds the nav item has slid to y = -100, and turning the page must still
            // work while the detail view is open.
            Assert.Equal(-100f, navItem.anchoredPosition.y, 3);
            Host.ClickOn(revista.nextBtn[0]);
            Assert.Equal("2_3", Page());

            Host.ClickOn(revista.detailViewBackButton);
            Player.RunFor(0.3f);
            Assert.False(revista.detailViewHolder.activeSelf);
            // Back closes the detail view, and the nav item must return to y = 0.
            Assert.Equal(0f, navItem.anchoredPosition.y, 3);
            Host.ClickOn(revista.nextBtn[0]);
            Assert.Equal("4_5", Page());
        }

        [Fact]
        public void AGameButtonPlaysTheIntroThenTheGameAndTheGameReturnsToTheSavedPage()
        {
            Open();
            Host.ClickOn(revista.nextBtn[0]);
            Host.ClickOn(book.gameButtons[0]);
            Await("VideoPlayer");
            Assert.Equal("c3c13i5.mp4", Movie());
            // The game scene is named c3 followed by the game name from the chapter JSON.
            Await("c3cap1caiet3game5");

            // die(1) on the game must lead through a second movie back to Caiet3, where the book
            // shows the double page the game was started from.
            game.die(1);
            Await("VideoPlayer");
            Assert.Equal("c3c3o5g.mp4", Movie());
            Await("Caiet3");
            // Two frames let the rebuilt book restore its page before the checks.
            Player.RunFrames(2);
            Assert.Equal("2_3", Page());
            Assert.Equal("2", revista.pageNumberField.text);
            Assert.True(book.gameButtons[0].activeSelf);
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void AFilmButtonPlaysTheDocumentaryAndReturnsToThePage()
        {
            Open();
            Host.ClickOn(revista.nextBtn[0]);
            Host.ClickOn(book.documentaryButton);
            Await("VideoPlayer");
            Assert.Equal("c3doc1.mp4", Movie());
            // During the documentary the skip button must be hidden.
            Assert.False(skip.gameObject.activeSelf);
            Await("Caiet3");
            Player.RunFrames(2);
            Assert.Equal("2_3", Page());
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void TheWorksheetButtonAsksExplorerToOpenTheWorksheet()
        {
            Open();
            Func<string> opened = Host.Explorer();
            Host.ClickOn(revista.nextBtn[0]);
            Host.ClickOn(book.workSheetsButtons[1]);
            // The path must be the folder above Application.dataPath, then Fise and the file name
            // from the chapter JSON, joined with backslashes.
            Assert.Equal(Path.GetFullPath(Application.dataPath + "/..") + "\\Fise\\c3fisa1.pdf", opened());
        }

        [Fact]
        public void TheDemoStopsAtItsPageLimitAndOffersTheBuyBox()
        {
            Open();
            Host.ClickOn(revista.nextBtn[0]);
            Assert.False(book.buyBox.gameObject.activeSelf);
            // maxPageToDisplayInDemo is 5, so reaching 4_5 must open the buy box on its question
            // panel; more next, next-chapter and page clicks must change nothing.
            Host.ClickOn(revista.nextBtn[0]);
            Assert.Equal("4_5", Page());
            Assert.True(book.buyBox.gameObject.activeSelf);
            Assert.True(book.buyBox.questionPanel.activeSelf);
            Assert.False(book.buyBox.codePanel.activeSelf);
            Host.ClickOn(revista.nextBtn[0]);
            Host.ClickOn(revista.nextChapterBtns[0]);
            Assert.Equal("4_5", Page());
            Host.ClickOn(revista.pageColliders[0]);
            Assert.False(revista.detailViewHolder.activeSelf);

            // Going back to 2_3 must hide the buy box again.
            Host.ClickOn(revista.prevBtn[0]);
            Assert.Equal("2_3", Page());
            Assert.False(book.buyBox.gameObject.activeSelf);
            Assert.Empty(Player.Exceptions);
        }

        /// <summary>
        /// Resets BookDataHolder before building, so the book starts at 0_1, then runs three frames
        /// so the first double page is shown before any checks.
        /// </summary>
        void Open()
        {
            Host.Start("Caiet3");
            BookDataHolder.ResetData();
            BuildBook();
            Player.RunFrames(3);
        }

        /// <summary>
        /// The double page on screen, read from its sprite name.
        /// </summary>
        string Page() { return revista.doublePageRenderer.sprite.name; }

        /// <summary>
        /// The url of the first VideoPlayer found, which is the movie the player scene was given.
        /// </summary>
        static string Movie() { return UnityEngine.Object.FindObjectOfType<VideoPlayer>().url; }

        static void Await(string scene)
        {
            // Runs frames until the named scene is active, with a limit of 30, and fails with the
            // scene's name otherwise.
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == scene, 30), scene + " did not load");
        }

        // What each scene holds: a camera, and the workbook, the video player or the game.
        void Build(Scene scene, LoadSceneMode mode)
        {
            // Each loaded scene gets a Main Camera at z = -10; the skip Button of the video scene
            // is kept in skip for the film test.
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.transform.position = new Vector3(0, 0, -10);
            cam.AddComponent<Camera>();
            if (scene.name == "Caiet3") BuildBook();
            else if (scene.name == "VideoPlayer") new GameObject("FullscreenPlayer").AddComponent<FullscreenPlayer>().skipButton = skip = new GameObject("skip").AddComponent<Button>();
            else game = new GameObject("Game").AddComponent<Sheet>();
        }

        // Ten pages shown two by two, chapters at pages 0, 4 and 8, a demo limit at page 5.
        void BuildBook()
        {
            // Kept inactive until every field is set, so VirtualRevista, NavKeyAnim and
            // BookManager are enabled only with complete data.
            var go = new GameObject("Revista");
            go.SetActive(false);
            revista = go.AddComponent<VirtualRevista>();
            // Five double pages, 0_1 through 8_9.
            for (int p = 0; p < 10; p += 2) revista.pages.Add(new PageDefinition { pageNumbers = new[] { p, p + 1 } });
            revista.pageColliders = new GameObject[4];
            // Four page colliders 2 units apart, from x = -3 to x = 3.
            for (int i = 0; i < 4; i++) revista.pageColliders[i] = Host.Sprite("page" + i, new Vector3(2 * i - 3, 2, 0));
            revista.doublePageRenderer = new GameObject("double").AddComponent<SpriteRenderer>();
            revista.previewImage = new GameObject("preview").AddComponent<SpriteRenderer>();
            revista.previewFrame = new GameObject("previewFrame");
            revista.pageNumberField = new GameObject("pageNumber").AddComponent<InputField>();
            revista.nextBtn = new[] { Host.Sprite("next", new Vector3(7, 0, 0)) };
            revista.prevBtn = new[] { Host.Sprite("prev", new Vector3(-7, 0, 0)) };
            revista.nextChapterBtns = new[] { Host.Sprite("nextChapter", new Vector3(7, -2, 0)) };
            revista.prevChapterBtns = new[] { Host.Sprite("prevChapter", new Vector3(-7, -2, 0)) };
            revista.chapterPageNumbers = new[] { 0, 4, 8 };
            revista.detailViewHolder = new GameObject("detail");
            revista.detailViewHolder.SetActive(false);
            revista.detailView = new GameObject("detailView").AddComponent<SpriteRenderer>();
            revista.detailViewBackButton = Host.Sprite("detailBack", new Vector3(7, 4, 0));
            revista.content = new GameObject("content");
            revista.contentBack = new GameObject("contentBack");
            revista.doubleLocationInResources = "Caiet3/Pagini/";
            revista.detailLocationInResources = "Caiet3/Detalii/";
            revista.maxPageToDisplayInDemo = 5;
            NavKeyAnim nav = go.AddComponent<NavKeyAnim>();
            nav.navMenuItems = new[] { navItem = new GameObject("navItem").AddComponent<RectTransform>() };
            nav.v_Revista = revista;

            book = go.AddComponent<BookManager>();
            // The chapter data comes from Chapters, and bookIndex 3 is the same number as the
            // Caiet3 scene.
            book.chapterJson = new TextAsset(Chapters);
            book.revista = revista;
            book.bookIndex = 3;
            book.gameButtons = new[] { Host.Sprite("game1", new Vector3(-3, -2, 0)), Host.Sprite("game2", new Vector3(-1, -2, 0)) };
            book.workSheetsButtons = new[] { Host.Sprite("sheet1", new Vector3(1, -2, 0)), Host.Sprite("sheet2", new Vector3(3, -2, 0)) };
            book.specialCaseDocumentaryButtons = new GameObject[0];
            book.documentaryButton = Host.Sprite("film", new Vector3(5, -4, 0));
            var box = new GameObject("BuyBox");
            // The buy box starts inactive, and the demo test expects it to appear only at the page
            // limit.
            box.SetActive(false);
            book.buyBox = box.AddComponent<BuyBox>();
            book.buyBox.questionPanel = new GameObject("question");
            book.buyBox.codePanel = new GameObject("code");
            book.buyBox.closeButton = new GameObject("close").AddComponent<Button>();
            book.buyBox.showActivateButton = new GameObject("showActivate").AddComponent<Button>();
            book.buyBox.activateButton = new GameObject("activate").AddComponent<Button>();
            go.SetActive(true);
        }
    }
}
