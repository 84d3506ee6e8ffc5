/*
 * Tests for the workbook 3 chapter 2 mini-games, scenes 9 to 16, played to a win or a loss through
 * simulated clicks. For each game a builder opens the scene with Host.CaietGame, fills the
 * controller's fields with generated sprites, sequences, clips and effects, and returns the
 * controller. Each test then alternates Host.Until waits on game state with Host.ClickOn clicks.
 * It checks the video Host.Outcome names, which end in g for a win and b for a loss, the lives
 * left and an empty Player.Exceptions. The scene number passed to CaietGame reappears in the
 * expected outcome name, such as c3c3o9g.mp4 for scene 9.
 */
using System.Linq;
using DG.Tweening;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Program.Tests.Caiet3Chapter2Scene;

namespace Program.Tests
{
    public class Caiet3Chapter2GamesTests
    {
        // ---- HopscotchGame: select the squares whose pictures belong, check, Bubu hops to the next level ----

        static HopscotchGame Hopscotch(int levels, int hearts)
        {
            Host.CaietGame(3, 2, 9);
            var game = Host.Controller<HopscotchGame>();
            game.lifeHud = Host.Lives(hearts);
            game.starsFX = Host.Effect(0.2f);
            game.camTransform = Camera.main.transform;
            game.elementsClips = Voices("good0", "good1", "bad0", "bad1");
            game.goodFXClip = game.badFXClip = game.clickFX = game.jumpFX = Host.Clip("fx");
            game.levels = new HopscotchLevel[levels];
            // Level l sits at x = 20*l with its four squares at 20*l-3, -1, +1, +3 and Bubu at
            // 20*l-6. cameraX = 20*(l+1) is exactly the next level's x, so level 0 hands the
            // camera to x = 20, where level 1 sits.
            for (int l = 0; l < levels; l++)
            {
                var go = new GameObject("Level" + l);
                // The level is built inactive, so the components added below do not wake before
                // their fields are set; the test later waits for the game itself to activate it.
                go.SetActive(false);
                go.transform.position = new Vector3(20 * l, 0, 0);
                var squares = Enumerable.Range(0, 4).Select(i => Host.Sprite("square" + i, new Vector3(20 * l - 3 + 2 * i, 0, 0), go.transform)).ToArray();
                foreach (GameObject s in squares)
                {
                    // Child 0 of each square is its good picture group and child 1 its bad one, so
                    // a square's ObjectSequence index 0 means a good square, as the tests read it.
                    Images("good", s.transform, "good0", "good1");
                    Images("bad", s.transform, "bad0", "bad1");
                    s.AddComponent<ObjectSequence>();
                }
                HopscotchRandom random = go.AddComponent<HopscotchRandom>();
                // HopscotchRandom gets the first square's groups only.
                random.goodSequence = squares[0].transform.GetChild(0).GetComponent<ObjectSequence>();
                random.badSequence = squares[0].transform.GetChild(1).GetComponent<ObjectSequence>();
                HopscotchLevel level = go.AddComponent<HopscotchLevel>();
                level.random = random;
                level.bubu = Host.Sequence("bubu" + l, 3, new Vector3(20 * l - 6, 0, 0));
                level.starsFX = game.starsFX;
                level.checkButton = Host.Sprite("check" + l, new Vector3(20 * l, -3, 0));
                level.goodStuffs = 2;
                level.mouseEnterColor = Color.yellow;
                level.selectedColor = Color.green;
                level.cameraX = 20 * (l + 1);
                level.jumpForce = 1;
                level.jumptDuration = 0.25f;
                game.levels[l] = level;
            }
            Player.Step();
            return game;
        }

        [Fact]
        public void HopscotchIsWonBySelectingTheGoodSquaresOfEveryLevel()
        {
            HopscotchGame game = Hopscotch(2, 3);
            foreach (HopscotchLevel level in game.levels)
            {
                // Waits for the game to activate this level and for the camera to settle on it: x
                // = 0 for level 0, then x = 20 after the camera moves to cameraX.
                Host.Until(() => level.gameObject.activeSelf && Mathf.Approximately(Camera.main.transform.position.x, level.transform.position.x));
                // The picture groups inside each square are ObjectSequences too, so only direct
                // children of the level are kept, which leaves the four squares.
                ObjectSequence[] squares = level.GetComponentsInChildren<ObjectSequence>().Where(s => s.transform.parent == level.transform).ToArray();
                // a square selected and unselected again is not counted
                Host.ClickOn(squares[0].gameObject);
                Host.ClickOn(squares[0].gameObject);
                // Index 0 shows the good picture group, so these are exactly the squares that
                // belong.
                foreach (ObjectSequence good in squares.Where(s => s.CurrentChildIndex == 0)) Host.ClickOn(good.gameObject);
                Host.ClickOn(level.checkButton);
            }
            Assert.Equal("c3c3o9g.mp4", Host.Outcome());
            // No wrong check was made, so all three hearts remain.
            Assert.Equal(3, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void HopscotchIsLostWhenABadSquareIsCheckedWithTheLastLife()
        {
            HopscotchGame game = Hopscotch(1, 1);
            HopscotchLevel level = game.levels[0];
            // With one heart, selecting a single square that shows its bad picture and checking is
            // enough to lose.
            ObjectSequence bad = level.GetComponentsInChildren<ObjectSequence>().First(s => s.transform.parent == level.transform && s.CurrentChildIndex == 1);
            Host.ClickOn(bad.gameObject);
            Host.ClickOn(level.checkButton);
            Assert.Equal("c3c3o9b.mp4", Host.Outcome());
        }

        // ---- ImagesWithLetterFGame: a pitched picture; say whether its word holds an f ----

        static ImagesWithLetterFGame LetterF(int hearts)
        {
            Host.CaietGame(3, 2, 10);
            var game = Host.Controller<ImagesWithLetterFGame>();
            game.lifeHud = Host.Lives(hearts);
            game.starsFX = Host.Effect(0.2f);
            game.goodFXClip = game.badFXClip = Host.Clip("fx");
            // Two of the names, fox and fig, contain an f and two do not. That gives the test both
            // kinds of answer.
            string[] names = { "fox", "fig", "cat", "dog" };
            game.imageSequencePrefab = Host.PrefabSequence("image", names);
            game.clips = Voices(names);
            // Button 0 answers that the word has an f and button 1 that it has none.
            game.clickableButtons = new[] { Host.Sprite("hasF", new Vector3(-3, -3, 0)), Host.Sprite("noF", new Vector3(3, -3, 0)) };
            foreach (GameObject b in game.clickableButtons) Image("hover", b.transform).SetActive(false);
            game.relistenButton = Host.Sprite("relisten", new Vector3(0, 3, 0));
            game.spawnPosition = new GameObject("spawn").transform;
            game.toAsk = 3;
            // The pitcher is configured while inactive and only then activated, so the DOTween
            // animation wakes with the id, end value, duration and autoKill set here.
            var pitcher = new GameObject("pitcher");
            pitcher.SetActive(false);
            DOTweenAnimation throwing = pitcher.AddComponent<DOTweenAnimation>();
            throwing.animationType = DOTweenAnimationType.Move;
            throwing.endValueV3 = new Vector3(0, 1, 0);
            throwing.duration = 0.5f;
            throwing.id = "PITCHER";
            throwing.autoKill = false;
            pitcher.SetActive(true);
            return game;
        }

        static ObjectSequence Pitched(ObjectSequence last)
        {
            ObjectSequence image = null;
            // The assignment inside the lambda keeps the match, and a clone equal to last is
            // skipped so the next pitched picture is returned, not the one already answered.
            Host.Until(() => (image = Object.FindObjectsOfType<ObjectSequence>().FirstOrDefault(s => s.name == "image(Clone)" && s != last)) != null);
            return image;
        }

        [Fact]
        public void ImagesWithLetterFIsWonByAnsweringEveryPicture()
        {
            ImagesWithLetterFGame game = LetterF(3);
            ObjectSequence image = null;
            for (int i = 0; i < game.toAsk; i++)
            {
                image = Pitched(image);
                // The answer comes from the shown child's name: fox and fig give true, cat and dog
                // false.
                bool hasF = image.CurrentChild.name.Contains("f");
                if (i == 0)
                {
                    // a wrong answer costs one life per picture
                    Host.ClickOn(game.clickableButtons[hasF ? 1 : 0]);
                    Host.ClickOn(game.clickableButtons[hasF ? 1 : 0]);
                }
                Host.ClickOn(game.clickableButtons[hasF ? 0 : 1]);
            }
            Assert.Equal("c3c3o10g.mp4", Host.Outcome());
            Assert.Equal(2, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void ImagesWithLetterFIsLostByAWrongAnswerWithTheLastLife()
        {
            ImagesWithLetterFGame game = LetterF(1);
            ObjectSequence image = Pitched(null);
            // The index is flipped to the wrong button, 1 for a word with an f, which with one
            // heart ends the game.
            Host.ClickOn(game.clickableButtons[image.CurrentChild.name.Contains("f") ? 1 : 0]);
            Assert.Equal("c3c3o10b.mp4", Host.Outcome());
        }

        // ---- IngredientsGame: mark every ingredient that can be fried; each lights a star ----

        static Ingredient[] Ingredients(int hearts, Ingredient.Type type)
        {
            Host.CaietGame(3, 2, 11);
            var game = Host.Controller<IngredientsGame>();
            game.lifeHud = Host.Lives(hearts);
            game.starsFX = Host.Effect(0.2f);
            game.goodFXClip = game.badFXClip = Host.Clip("fx");
            // Thirty food children; the prefab also gets a BoxCollider2D, so clicks land on the
            // clone, which is why the tests click x.transform.parent.
            ObjectSequence prefab = Host.PrefabSequence("ingredients", Enumerable.Range(0, 30).Select(i => "food" + i).ToArray());
            prefab.gameObject.AddComponent<BoxCollider2D>();
            foreach (GameObject food in prefab.children)
            {
                // Siblings 0 to 14 are fryable and 15 to 29 are not.
                food.AddComponent<Ingredient>().ingredientType = food.transform.GetSiblingIndex() < 15 ? Ingredient.Type.CAN_BE_FRIED : Ingredient.Type.CANNOT_BE_FRIED;
                // Only the first child starts active.
                food.SetActive(food.transform.GetSiblingIndex() == 0);
            }
            game.ingredientsPrefab = prefab;
            // Twelve spawn points in two rows of six, 2 apart: i = 7 gives x = -5 + 2*1 = -3 and y
            // = -2*1 = -2.
            game.spawnPoints = Enumerable.Range(0, 12).Select(i => new GameObject("spawn" + i) { transform = { position = new Vector3(-5 + 2 * (i % 6), -2 * (i / 6), 0) } }.transform).ToArray();
            game.stars = Enumerable.Range(0, 8).Select(i => Host.Sequence("star" + i, 2, new Vector3(-7 + 2 * i, 4, 0))).ToArray();
            // an ingredient answers once it has faded in
            Host.Until(() => Object.FindObjectsOfType<Ingredient>().Length == 12 && Object.FindObjectsOfType<Ingredient>().All(x => x._Fade == 0f));
            return Object.FindObjectsOfType<Ingredient>().Where(x => x.ingredientType == type).ToArray();
        }

        [Fact]
        public void IngredientsIsWonByMarkingEveryFryableOne()
        {
            Ingredient[] good = Ingredients(3, Ingredient.Type.CAN_BE_FRIED);
            // Eight of the twelve spawned ingredients are fryable, the same as the number of
            // stars.
            Assert.Equal(8, good.Length);
            // a second click takes the mark and its star back
            Host.ClickOn(good[0].transform.parent.gameObject);
            Host.ClickOn(good[0].transform.parent.gameObject);
            // After the second click the ingredient's alpha is back to 1, showing the mark was
            // removed.
            Assert.Equal(1f, good[0]._Alpha);
            foreach (Ingredient x in good) Host.ClickOn(x.transform.parent.gameObject);
            Assert.Equal("c3c3o11g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void IngredientsIsLostByMarkingOtherOnesOncePerLife()
        {
            Ingredient[] bad = Ingredients(2, Ingredient.Type.CANNOT_BE_FRIED);
            Host.ClickOn(bad[0].transform.parent.gameObject);
            // Two clicks on the same wrong ingredient leave it greyed and, as the test name says,
            // cost a single life, so with two hearts a second wrong ingredient loses.
            Host.ClickOn(bad[0].transform.parent.gameObject);
            Assert.NotNull(bad[0].GetComponent<_2dxFX_AL_GrayScale>());
            Host.ClickOn(bad[1].transform.parent.gameObject);
            Assert.Equal("c3c3o11b.mp4", Host.Outcome());
        }

        // ---- MaskFitGame: spot, on the complete copy, the pieces missing from the left mask ----

        static MaskFitGame MaskFit(int hearts)
        {
            Host.CaietGame(3, 2, 12);
            var game = Host.Controller<MaskFitGame>();
            game.lifeHud = Host.Lives(hearts);
            game.starsFX = Host.Effect(1f);
            game.bubbleFX = Host.Effect(0.1f);
            game.goodFXClip = game.badFXClip = Host.Clip("fx");
            game.leftMask = new GameObject("leftMask");
            game.leftMask.transform.position = new Vector3(-4.5f, 0, 0);
            // Six shapes in two rows of three, 1.5 apart: i = 4 gives x = -6 + 1.5 = -4.5 and y =
            // 1.5.
            for (int i = 0; i < 6; i++) Host.Sequence("shape" + i, 2, new Vector3(-6f + 1.5f * (i % 3), 1.5f * (i / 3), 0), game.leftMask.transform);
            game.stars = Enumerable.Range(0, 3).Select(g => Host.Sequence("stars" + g, 3, new Vector3(-2 + 2 * g, 4, 0)).gameObject).ToArray();
            // Every star in the three groups starts hidden.
            foreach (GameObject group in game.stars) foreach (Transform star in group.transform) star.gameObject.SetActive(false);
            game.min = 1;
            game.max = 2;
            game.rounds = 1;
            return game;
        }

        // The copy once it has slid in, and its shapes by their hidden state on the left mask.
        static GameObject Copy(MaskFitGame game, GameObject last, bool hidden, out GameObject[] shapes)
        {
            GameObject copy = null;
            // The clone counts only once it differs from the previous copy and has reached x =
            // 4.5, the mirror of the left mask's -4.5.
            Host.Until(() => (copy = GameObject.Find("leftMask(Clone)")) != null && copy != last && copy.transform.position.x == 4.5f);
            // A shape whose current picture has alpha 0 on the left mask is a missing piece. Each
            // selected shape is matched by name to the copy's shape, and the copy's visible
            // picture is what gets clicked.
            shapes = game.leftMask.GetComponentsInChildren<ObjectSequence>()
                .Where(s => (s.CurrentChild.GetComponent<SpriteRenderer>().color.a == 0) == hidden)
                .Select(s => copy.transform.Find(s.name).GetComponent<ObjectSequence>().CurrentChild).ToArray();
            return copy;
        }

        [Fact]
        public void MaskFitIsWonBySpottingTheMissingPiecesEveryRound()
        {
            MaskFitGame game = MaskFit(3);
            GameObject copy = null;
            // Rounds continue until the video scene opens, with five as a cap, so the test does
            // not depend on how many rounds the game plays.
            for (int round = 0; round < 5 && SceneManager.GetActiveScene().name != "VideoPlayer"; round++)
            {
                copy = Copy(game, copy, true, out GameObject[] missing);
                // With min = 1 and max = 2 the test expects two or three missing pieces per round.
                Assert.InRange(missing.Length, game.min + 1, game.max + 1);
                foreach (GameObject piece in missing) Host.ClickOn(piece);
                // The next round starts once either the game has ended in the video scene or a new
                // copy has replaced this one.
                Host.Until(() => SceneManager.GetActiveScene().name == "VideoPlayer" || GameObject.Find("leftMask(Clone)") != copy);
            }
            Assert.Equal("c3c3o12g.mp4", Host.Outcome());
            Assert.Equal(3, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void MaskFitIsLostBySpottingWholePiecesOncePerLife()
        {
            MaskFitGame game = MaskFit(2);
            Copy(game, null, false, out GameObject[] whole);
            Host.ClickOn(whole[0]);
            // The same whole piece is clicked twice and costs one life, 2 down to 1, so a
            // different whole piece is needed to lose.
            Host.ClickOn(whole[0]);
            Assert.Equal(1, game.lifeHud._currentLifes);
            Host.ClickOn(whole[1]);
            Assert.Equal("c3c3o12b.mp4", Host.Outcome());
        }

        // ---- TradesGame (letter z) and UIAnimalLetter (letter u): does the pictured word hold the letter? yes / no ----

        static dynamic YesNo(System.Type type, int scene, string letter, int with, int without, int hearts)
        {
            Host.CaietGame(3, 2, scene);
            // dynamic lets one builder set the same-named fields on two controller types that
            // share no declared base here.
            dynamic game = new GameObject(type.Name).AddComponent(type);
            game.lifeHud = Host.Lives(hearts);
            game.starsFX = Host.Effect(0.2f);
            game.goodFXClip = game.badFXClip = Host.Clip("fx");
            // The first with names carry the letter and the rest use b: with = 10 and z give z0 to
            // z9 then b10 to b19. With 14 and u they give u0 to u13 then b14 to b28.
            string[] names = Enumerable.Range(0, with + without).Select(i => (i < with ? letter : "b") + i).ToArray();
            ObjectSequence images = Host.PrefabSequence("images", names);
            // Every picture starts fully faded, so Shown can tell a picture that has teleported in
            // by its _Fade reaching 0.
            foreach (GameObject image in images.children) image.AddComponent<_2dxFX_NewTeleportation2>()._Fade = 1f;
            game.imageSequence = images;
            game.imagesClips = Voices(names);
            // Button 0 is yes and button 1 is no.
            game.answerButtons = new[] { Host.Sprite("yes", new Vector3(-3, -3, 0)), Host.Sprite("no", new Vector3(3, -3, 0)) };
            game.relistenButton = Host.Sprite("relisten", new Vector3(0, 3, 0));
            game.toAsk = 3;
            return game;
        }

        // The next picture, once it has teleported in and answers clicks.
        static GameObject Shown(GameObject last)
        {
            GameObject shown = null;
            Host.Until(() => (shown = Object.FindObjectsOfType<ObjectSequence>().Where(s => s.name == "images(Clone)")
                .Select(s => s.CurrentChild).FirstOrDefault(c => c != last && c.GetComponent<_2dxFX_NewTeleportation2>()._Fade == 0f)) != null);
            return shown;
        }

        [Theory]
        [InlineData(typeof(TradesGame), 13, "z", 10, 10)]
        [InlineData(typeof(UIAnimalLetter), 14, "u", 14, 15)]
        public void LetterYesNoGamesAreWonByAnsweringEveryPicture(System.Type type, int scene, string letter, int with, int without)
        {
            dynamic game = YesNo(type, scene, letter, with, without, 3);
            GameObject[] buttons = game.answerButtons;
            GameObject shown = null;
            for (int i = 0; i < 3; i++)
            {
                shown = Shown(shown);
                // The index of the right button: 0 when the name holds the letter, otherwise 1.
                int yes = shown.name.Contains(letter) ? 0 : 1;
                if (i == 0)
                {
                    // a wrong answer costs one life per picture
                    Host.ClickOn(buttons[1 - yes]);
                    // The second wrong click on the same picture costs nothing more, so three
                    // hearts end at two.
                    Host.ClickOn(buttons[1 - yes]);
                }
                Host.ClickOn(buttons[yes]);
            }
            Assert.Equal("c3c3o" + scene + "g.mp4", Host.Outcome());
            // The cast is needed because the member comes through dynamic.
            Assert.Equal(2, (int)game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);
        }

        [Theory]
        [InlineData(typeof(TradesGame), 13, "z", 10, 10)]
        [InlineData(typeof(UIAnimalLetter), 14, "u", 14, 15)]
        public void LetterYesNoGamesAreLostByAWrongAnswerWithTheLastLife(System.Type type, int scene, string letter, int with, int without)
        {
            dynamic game = YesNo(type, scene, letter, with, without, 1);
            GameObject[] buttons = game.answerButtons;
            Host.ClickOn(buttons[Shown(null).name.Contains(letter) ? 1 : 0]);
            Assert.Equal("c3c3o" + scene + "b.mp4", Host.Outcome());
        }

        // ---- WasteCollectGame: select every piece of one kind of waste, then click its bin; three kinds ----

        static WasteCollectGame Waste(int hearts)
        {
            Host.CaietGame(3, 2, 15);
            var game = Host.Controller<WasteCollectGame>();
            game.lifeHud = Host.Lives(hearts);
            game.effectFX = Host.Effect(0.1f);
            game.goodFXClip = game.badFXClip = game.clickFXClip = Host.Clip("fx");
            // The prefab holds children 0 to 2, each a sequence of two pieces of one kind, and
            // child 3, an outline sequence with one two-picture group per kind.
            GameObject prefab = Player.NewPrefab("waste");
            for (int kind = 0; kind < 3; kind++)
            {
                var pieces = new GameObject(kind.ToString());
                pieces.transform.SetParent(prefab.transform, false);
                for (int i = 0; i < 2; i++) Host.Sprite("piece" + i, Vector3.zero, pieces.transform);
                pieces.AddComponent<ObjectSequence>();
            }
            ObjectSequence outline = Images("3", prefab.transform);
            for (int kind = 0; kind < 3; kind++) Images(kind.ToString(), outline.transform, "outline0", "outline1");
            game.wastePrefab = prefab.AddComponent<ObjectSequence>();
            // Twenty-four places in three rows of eight: i = 10 gives x = -7 + 2*2 = -3 and y = 2
            // - 2*1 = 0.
            game.positions = Enumerable.Range(0, 24).Select(i => new GameObject("place" + i) { transform = { position = new Vector3(-7 + 2 * (i % 8), 2 - 2 * (i / 8), 0) } }.transform).ToArray();
            game.answers = Enumerable.Range(0, 3).Select(i => Host.Sprite("bin" + i, new Vector3(-4 + 4 * i, -4, 0))).ToArray();
            // Each bin gets a child named drop.
            foreach (GameObject bin in game.answers) new GameObject("drop").transform.SetParent(bin.transform, false);
            game.stars = Enumerable.Range(0, 8).Select(i => Host.Sequence("star" + i, 2, new Vector3(-7 + 2 * i, 4, 0))).ToArray();
            game.selectedColor = Color.green;
            game.hoverColor = Color.yellow;
            game.jumpPower = 1;
            game.jumpDuration = 0.3f;
            Player.Step();
            return game;
        }

        static GameObject[] Pieces(int kind)
        {
            // A clone showing kind k as its current child is a piece of that kind. The piece
            // clicked is the current picture of that kind's inner sequence.
            return Object.FindObjectsOfType<ObjectSequence>().Where(s => s.name == "waste(Clone)" && s.CurrentChildIndex == kind)
                .Select(s => s.CurrentChild.GetComponent<ObjectSequence>().CurrentChild).ToArray();
        }

        [Fact]
        public void WasteCollectIsWonByCollectingEveryPieceOfEachKind()
        {
            WasteCollectGame game = Waste(3);
            for (int kind = 0; kind < 3; kind++)
            {
                GameObject[] pieces = Pieces(kind);
                // Every spawned piece of the kind is expected, matching the game's totalCount.
                Assert.Equal(game.totalCount, pieces.Length);
                // a second click puts a piece back
                Host.ClickOn(pieces[0]);
                Host.ClickOn(pieces[0]);
                foreach (GameObject piece in pieces) Host.ClickOn(piece);
                // Each selected piece lights one star, and the deselect-then-reselect of the first
                // piece leaves the count at totalCount.
                Assert.Equal(game.totalCount, game.stars.Count(s => s.CurrentChildIndex == 1));
                if (kind == 0)
                {
                    // a wrong bin costs one life
                    Host.ClickOn(game.answers[1]);
                    Host.ClickOn(game.answers[1]);
                }
                Host.ClickOn(game.answers[kind]);
                // The next kind waits until this kind's pieces have left the board. After the last
                // kind the game ends, so there is nothing to wait for.
                if (kind < 2) Host.Until(() => Pieces(kind).Length == 0);
            }
            Assert.Equal("c3c3o15g.mp4", Host.Outcome());
            // Two clicks on the wrong bin during the first kind cost one life, so three hearts end
            // at two.
            Assert.Equal(2, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void WasteCollectIsLostByAWrongBinWithTheLastLife()
        {
            WasteCollectGame game = Waste(1);
            Host.ClickOn(Pieces(0)[0]);
            Host.ClickOn(game.answers[2]);
            Assert.Equal("c3c3o15b.mp4", Host.Outcome());
        }

        // ---- ZooCountGame: move animals from the truck into the bottom cage until the cages hold 7 ----

        static ZooCountGame Zoo(int hearts)
        {
            Host.CaietGame(3, 2, 16);
            var game = Host.Controller<ZooCountGame>();
            game.lifeHud = Host.Lives(hearts);
            game.starsFX = Host.Effect(0.2f);
            game.goodFXClip = game.badFXClip = Host.Clip("fx");
            string[] kinds = { "lion", "bear", "zebra" };
            var go = new GameObject("truck");
            // The truck is built inactive at x = -15, matching start_X, and is activated only
            // after its buttons, numbers, mask and wheel are in place.
            go.SetActive(false);
            go.transform.position = new Vector3(-15, 0, 0);
            ZooTruck truck = go.AddComponent<ZooTruck>();
            truck.buttons = new[] { Host.Sprite("up", new Vector3(-14, 1, 0), go.transform), Host.Sprite("down", new Vector3(-14, -1, 0), go.transform) };
            truck.frontMask = new GameObject("mask").transform;
            truck.frontMask.SetParent(go.transform, false);
            // The up-cage numbers run 1 to 6, while the bottom-cage and truck numbers run 0 to 6.
            truck.upCageNumber = Images("upNumber", null, "1", "2", "3", "4", "5", "6");
            truck.bottomCageNumber = Images("bottomNumber", null, "0", "1", "2", "3", "4", "5", "6");
            truck.truckNumber = Images("truckNumber", go.transform, "0", "1", "2", "3", "4", "5", "6");
            truck.truckAnimalSequence = Images("animals", go.transform, kinds);
            truck.X = 0;
            truck.start_X = -15;
            truck.speed = 1;
            truck.mask_X = 2;
            var wheel = new GameObject("wheel");
            wheel.transform.SetParent(go.transform, false);
            wheel.AddComponent<TruckWheel>();
            go.SetActive(true);
            game.truck = truck;
            game.upCageAnimals = Enumerable.Range(0, 6).Select(i => Images("up" + i, null, kinds)).ToArray();
            game.bottomCageAnimals = Enumerable.Range(0, 6).Select(i => Images("bottom" + i, null, kinds)).ToArray();
            // All twelve cage animals start hidden, so the game's own activation decides how many
            // the up cage shows.
            foreach (ObjectSequence cage in game.upCageAnimals.Concat(game.bottomCageAnimals)) cage.gameObject.SetActive(false);
            game.checkButton = Host.Sprite("check", new Vector3(0, -4, 0));
            game.toAsk = 2;
            return game;
        }

        [Fact]
        public void ZooCountIsWonByFillingTheBottomCageToSeven()
        {
            ZooCountGame game = Zoo(3);
            for (int round = 0; round < game.toAsk; round++)
            {
                Host.Until(() => game.truck.canClick);
                // The visible up-cage animals must agree with the up number's shown name.
                int up = game.upCageAnimals.Count(a => a.gameObject.activeSelf);
                Assert.Equal(up.ToString(), game.truck.upCageNumber.CurrentChild.name);
                // down takes an animal back to the truck
                Host.ClickOn(game.truck.buttons[0]);
                Host.ClickOn(game.truck.buttons[1]);
                // 7 - up clicks: with up = 3 the loop clicks four times and four bottom animals
                // show, for seven in all.
                for (int i = up; i < 7; i++) Host.ClickOn(game.truck.buttons[0]);
                Assert.Equal(7 - up, game.bottomCageAnimals.Count(a => a.gameObject.activeSelf));
                Host.ClickOn(game.checkButton);
            }
            Assert.Equal("c3c3o16g.mp4", Host.Outcome());
            Assert.Equal(3, game.lifeHud._currentLifes);
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void ZooCountIsLostByCheckingWrongSumsOncePerLife()
        {
            ZooCountGame game = Zoo(2);
            Host.Until(() => game.truck.canClick);
            // Checking the same wrong sum twice costs one life, 2 down to 1.
            Host.ClickOn(game.checkButton);
            Host.ClickOn(game.checkButton);
            Assert.Equal(1, game.lifeHud._currentLifes);
            // One animal is moved and the sum is checked again, which the test expects to lose.
            Host.ClickOn(game.truck.buttons[0]);
            Host.ClickOn(game.checkButton);
            Assert.Equal("c3c3o16b.mp4", Host.Outcome());
        }
    }
}
