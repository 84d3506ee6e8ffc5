/*
 * Each test builds one chapter game from code, drives it with clicks through Host and Player, and
 * checks the name Host.Outcome returns. The scene holds prefabs, clips, a life HUD and the game's
 * own fields. Every run starts with Host.ChapterGame(a, b), and the expected name follows the
 * pattern c{a}o{b} plus g.mp4 for a won run or b.mp4 for a lost one, so ChapterGame(5, 2) pairs
 * with c5o2g.mp4. Helpers wait with Player.RunUntil for the moment a game accepts input, read the
 * right answer from the scene's active objects, and return it for the test to click. Most tests
 * also assert that Player.Exceptions stays empty after the winning run. The match-3 tests take
 * their board and their automatic play from ChapterGamesRToZScene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeRio.Events;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Program.Tests.ChapterGamesRToZScene;

namespace Program.Tests
{
    public class ChapterGamesRToZTests
    {
        // ---- R_WordMainController: click the part of the flag whose word is shown ----

        static R_WordMainController WordGame(int hearts)
        {
            // The flag prefab holds a hidden "full" child, three word sequences and three
            // clickable parts at x = -3, 0 and 3; part i belongs to word i, and ReadyFlag relies
            // on exactly that pairing.
            GameObject prefab = Player.NewPrefab("Flag");
            Flag flag = prefab.AddComponent<Flag>();
            flag.flag = new GameObject("full");
            flag.flag.transform.SetParent(prefab.transform);
            // "full" starts inactive so that the test's check on it after each right click shows
            // that click took effect.
            flag.flag.SetActive(false);
            flag.wordsSequence = new ObjectSequence[3];
            flag.clickableObjects = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // The word sequences start inactive, so the word the game shows is the only active
                // one, which is how ReadyFlag finds it.
                flag.wordsSequence[i] = Host.Sequence("words" + i, 2, Vector3.zero, prefab.transform);
                flag.wordsSequence[i].gameObject.SetActive(false);
                flag.clickableObjects[i] = Host.Sprite("part" + i, new Vector3(-3 + 3 * i, 0, 0), prefab.transform);
            }
            flag.SPAWN_Y = 10; flag.SCREEN_Y = 0; flag.moveDuration = 0.5f;
            return Host.Make<R_WordMainController>("R_Word", g =>
            {
                g.lifeHud = Host.Lives(hearts);
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad");
                ParticleSystemCleaner stars = Host.Effect();
                // The same effect object fills all three star slots.
                g.starsParticleFX = new[] { stars, stars, stars };
                g.flagSpawner = new GameObject("FlagSpawner").AddComponent<FlagSpawner>();
                g.flagSpawner.flagPrefab = flag;
                // toAsk matches the three rounds the winning run plays.
                g.toAsk = 3;
            });
        }

        /// <summary>The flag on screen once it can be clicked, and the index of its shown word.</summary>
        static (Flag flag, int word) ReadyFlag()
        {
            Flag flag = null;
            // The assignment inside the lambda keeps the last Flag found, so the flag returned is
            // the one that passed the canClick check; if no word sequence is active, FindIndex
            // gives -1.
            Assert.True(Player.RunUntil(() => (flag = UnityEngine.Object.FindObjectOfType<Flag>()) != null && flag.canClick, 10));
            return (flag, Array.FindIndex(flag.wordsSequence, s => s.gameObject.activeSelf));
        }

        [Fact]
        public void WordFlagsAreWonByClickingTheShownWordAndLostByWrongParts()
        {
            // The winning run has 3 hearts and spends one of them: in round 0 it first clicks the
            // next part, e.g. part 0 when word 2 is shown, and then clicks the right part.
            Host.ChapterGame(5, 2);
            WordGame(3);
            for (int round = 0; round < 3; round++)
            {
                var (flag, word) = ReadyFlag();
                if (round == 0) Host.ClickOn(flag.clickableObjects[(word + 1) % 3]);
                Host.ClickOn(flag.clickableObjects[word]);
                // After a right click the flag's "full" child must be active.
                Assert.True(flag.flag.activeSelf);
            }
            Assert.Equal("c5o2g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            // With 2 hearts, two different wrong parts lose: for shown word 0 the run clicks parts
            // 1 and then 2.
            Host.ChapterGame(5, 2);
            WordGame(2);
            var (first, shown) = ReadyFlag();
            Host.ClickOn(first.clickableObjects[(shown + 1) % 3]);
            Host.ClickOn(first.clickableObjects[(shown + 2) % 3]);
            Assert.Equal("c5o2b.mp4", Host.Outcome());
        }

        // ---- S_LetterMain: open the crate with the travelling picture's letter ----

        static readonly string[] Letters = { "m", "l", "t", "a", "s" };

        static S_LetterMain LetterGame(int hearts)
        {
            // The element prefab holds one sequence per letter, each with a single picture that
            // carries its letter in S_Letter, so the spawned element's letter comes from these
            // pictures.
            GameObject prefab = Player.NewPrefab("Element");
            foreach (string letter in Letters)
            {
                ObjectSequence pictures = Host.Sequence(letter, 0, Vector3.zero, prefab.transform);
                var picture = new GameObject(letter + "_picture");
                picture.transform.SetParent(pictures.transform, false);
                picture.AddComponent<S_Letter>()._atachedLetter = letter;
            }
            // The element gets a kinematic Rigidbody2D and a trigger BoxCollider2D, and each crate
            // has a child tagged "wall" with a trigger collider.
            prefab.AddComponent<Rigidbody2D>().isKinematic = true;
            prefab.AddComponent<BoxCollider2D>().isTrigger = true;
            S_Element element = prefab.AddComponent<S_Element>();
            Host.Set(element, "_speed", 10f);

            // Three crates sit at x = 2, -1.5 and -5; this is fewer than the five letters, so the
            // test finds a crate by the letter the game reports rather than by index.
            var crates = new S_Crate[3];
            for (int i = 0; i < 3; i++)
                crates[i] = Host.Make<S_Crate>("crate" + i, c =>
                {
                    c.transform.position = new Vector3(2 - 3.5f * i, -1.3f, 0);
                    c.gameObject.AddComponent<BoxCollider2D>();
                    c._atachedDoor = new GameObject("door").transform;
                    c._atachedDoor.SetParent(c.transform, false);
                    c.atachedSequence = Host.Sequence("letters", 5, c.transform.position, c.transform);
                    var wall = new GameObject("wall") { tag = "wall" };
                    wall.transform.SetParent(c.transform, false);
                    wall.AddComponent<BoxCollider2D>().isTrigger = true;
                    c._rotation = 90; c._duration = 0.2f;
                });
            return Host.Make<S_LetterMain>("S_Letter", g =>
            {
                g.lifeHud = Host.Lives(hearts);
                g.relistenButton = Host.Sprite("relisten", new Vector3(8, 4, 0));
                g.crateClickFXClip = Host.Clip("click"); g.crateGoodFXClip = Host.Clip("good"); g.crateBadFXClip = Host.Clip("bad");
                // One clip per letter, named letter + "_picture", in the order of Letters.
                g.elementsClips = Letters.Select(l => Host.Clip(l + "_picture")).ToArray();
                g.crateController = new GameObject("crates").AddComponent<S_CrateController>();
                g.crateController._crates = crates;
                g.spawner = new GameObject("spawner").AddComponent<S_ElementSpawner>();
                g.spawner.pathController = new GameObject("path").AddComponent<S_PathController>();
                g.spawner.crateController = g.crateController;
                g.spawner.bigStarsFX = Host.Effect();
                g.spawner.elementPrefab = element;
                g.spawner.spawnPoint = new GameObject("spawn").transform;
                g.spawner.spawnPoint.position = new Vector3(5, 4.5f, 0);
                g.spawner.elementsToAsk = 3;
            });
        }

        [Fact]
        public void LetterPicturesDropIntoTheOpenCrateOfTheirLetterAndAreLostAtThePathEnd()
        {
            Host.ChapterGame(3, 4);
            S_LetterMain game = LetterGame(1);
            S_Element last = null;
            for (int round = 0; round < 3; round++)
            {
                // Each round waits for a spawned element other than the previous round's, so a
                // round never acts on the same picture twice.
                Assert.True(Player.RunUntil(() => game.spawner.SpawnedElement != null && game.spawner.SpawnedElement != last, 20));
                last = game.spawner.SpawnedElement;
                // One more step passes before the crate letters are read.
                Player.Step();
                // First throws if no crate carries the element's letter, which would fail the
                // test.
                S_Crate crate = game.crateController.Crates.First(c => c.CrateLetter == last.AtachedLetter);
                Host.ClickOn(crate.gameObject);
                // Clicking the crate that carries the element's letter must leave it open.
                Assert.True(crate.isOpen);
            }
            Assert.Equal("c3o4g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            // The losing run has 1 heart and makes no click at all, so the first picture is left
            // to travel, and the outcome must be the b video.
            Host.ChapterGame(3, 4);
            LetterGame(1);
            Assert.Equal("c3o4b.mp4", Host.Outcome());
        }

        // ---- SantaCandyGame: each match throws candy into the bag until the bar is full ----

        [Fact]
        public void SantaCandyIsWonWhenMatchesFillTheBag()
        {
            // A 5×5 board with 4 candy types; the Santa game takes the board generator's prefabs,
            // and the cast holds because Board always sets a DefaultCandyGenerator.
            Host.ChapterGame(4, 6);
            CandyCrushGame board = Board(5, 4);
            Host.Make<SantaCandyGame>("Santa", g =>
            {
                g.mainGame = board;
                g.candyElementPrefabs = ((DefaultCandyGenerator)board.candyGenerator).candiePrefabs;
                g.bag = new GameObject("bag").transform;
                g.spawnPoint = new GameObject("spawn").transform;
                g.bagPoints = new[] { new GameObject("in0").transform, new GameObject("in1").transform, new GameObject("in2").transform };
                g.bagUpPoints = new[] { new GameObject("up").transform };
                g.progressBar = new GameObject("progress").AddComponent<ScalingBar>();
                // The bar starts at 60.
                g.progressBar.precentage = 60;
                g.starsFX = Host.Effect();
            });
            // Play stops once the board is destroyed, which Unity's == reports as null, or once it
            // is disabled.
            PlayBoard(board, () => board == null || !board.gameEnabled);
            Assert.Equal("c4o6g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);
        }

        // ---- CandyCrushMainScript: matches feed the plant's bars, which decay meanwhile ----

        static CandyCrushGame PlantGame(int matches, float decayTime)
        {
            // Five bars start at 50 and go to water, sun, air, heat and soil in that order; the
            // flower manager gets the same five.
            CandyCrushGame board = Board(5, 5);
            ScalingBar[] bars = Enumerable.Range(0, 5).Select(i => new GameObject("bar" + i).AddComponent<ScalingBar>()).ToArray();
            foreach (ScalingBar bar in bars) bar.precentage = 50;
            Host.Make<CandyCrushMainScript>("CandyCrushMain", g =>
            {
                g.matches = matches;
                g.plantMain = Host.Make<CandyCrushPlantSanity>("plant", p =>
                {
                    p.crushGame = board;
                    p.WaterBar = bars[0]; p.SunBar = bars[1]; p.AirBar = bars[2]; p.HeatBar = bars[3]; p.SoilBar = bars[4];
                    p.decayTime = decayTime; p.scaleIndex = 1;
                });
                g.flowerAnimManager = Host.Make<FlowerAnimationManager>("flower", f =>
                {
                    f.FlowerAnim = f.gameObject.AddComponent<Animator>();
                    f.AllBars = bars;
                });
            });
            return board;
        }

        [Fact]
        public void PlantGrowsOnMatchesAndWithersWhenABarDecays()
        {
            Host.ChapterGame(1, 5);
            // The winning run needs 8 matches with a decay time of 1000 and plays until the board
            // object is destroyed.
            CandyCrushGame board = PlantGame(8, 1000);
            PlayBoard(board, () => board == null);
            Assert.Equal("c1o5g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(1, 5);
            // The losing run asks for 100 matches with a decay time of 4 and plays no move at all.
            PlantGame(100, 4);
            Assert.Equal("c1o5b.mp4", Host.Outcome(5));
        }

        [Fact]
        public void ABoardWhosePairNoSwapCompletesHasNoMoves()
        {
            Host.ChapterGame(1, 5);
            CandyCrushGame board = Board(5, 4);
            // RemixOnNoMoves is turned off on the config instance before the board is rewritten.
            CandyCrushConfig.getInstance().RemixOnNoMoves = false;
            int noMoves = 0;
            // noMoves counts how many times NoMoreMoves is raised.
            board.NoMoreMoves += () => noMoves++;
            // This is the same full-board condition that PlayBoard waits for, minus the
            // gameEnabled check.
            Assert.True(Player.RunUntil(() => board.grid.grid.All(row => row.elements.All(c => c.HasCandy && c.isReady)), 20));
            // Each candy its own kind but two neighbours of kind 0: no swap lines up three.
            foreach (CandyCrushCell cell in board.grid) cell.currentCandy.type = 10 + cell.position.row * 5 + cell.position.col;
            // Types 10 + row * 5 + col run from 10 to 34 and are unique on a 5×5 board; only (0,0)
            // and (0,1) then share type 0, and with just two alike no swap can line up three.
            board.grid[0][0].currentCandy.type = board.grid[0][1].currentCandy.type = 0;
            Player.Step();
            // A single step must raise NoMoreMoves exactly once.
            Assert.Equal(1, noMoves);
        }

        // ---- SateliteShooterMain: launch a satellite at each kind of orbiting planet ----

        static bool Bare(ObjectSequence planet) { return planet.CurrentChild.transform.GetChild(0).GetChild(0).childCount == 0; }

        [Fact]
        public void SatellitesLaunchedAtEveryKindOfPlanetWin()
        {
            Host.ChapterGame(2, 7);
            // Eight planet kinds named "0" to "7", each with the rotator → anchor chain that Bare
            // walks.
            GameObject planets = Player.NewPrefab("Planete");
            for (int i = 0; i < 8; i++)
            {
                GameObject kind = Host.Sprite(i.ToString(), Vector3.zero, planets.transform);
                new GameObject("rotator").transform.SetParent(kind.transform, false);
                new GameObject("anchor").transform.SetParent(kind.transform.GetChild(0), false);
            }
            GameObject satelite = Player.NewPrefab("Satelit");
            // The satellite prefab has three children, "0" to "2", a kinematic body and a 0.5 ×
            // 0.5 collider.
            for (int i = 0; i < 3; i++) new GameObject(i.ToString()).transform.SetParent(satelite.transform, false);
            satelite.AddComponent<Rigidbody2D>().isKinematic = true;
            satelite.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            GameObject arrow = Host.Sprite("arrow", new Vector3(5, -4, 0));
            Host.Make<SateliteShooterMain>("SateliteShooter", g =>
            {
                g.goodFXClip = Host.Clip("good");
                g.orbitSpeed = 8; g.sateliteFlyTime = 0.5f; g.spawnInterval = 3;
                g.planetPrefab = planets.AddComponent<ObjectSequence>();
                g.satelitePrefab = satelite.AddComponent<ObjectSequence>();
                // All eight orbits are the same path: from (-8, 2) through (0, 2) to (8, 2).
                g.orbits = Enumerable.Range(0, 8).Select(i => Host.Make<DG.Tweening.DOTweenPath>("orbit" + i, o =>
                {
                    o.transform.position = new Vector3(-8, 2, 0);
                    o.path.wps = new[] { new Vector3(0, 2, 0), new Vector3(8, 2, 0) };
                })).ToArray();
                g.arrows = new[] { arrow };
                // Satellites spawn at (0, -3) and aim at (0, 4), both on x = 0.
                g.SateliteSpawnPoints = new[] { new GameObject("from").transform };
                g.SateliteSpawnPoints[0].position = new Vector3(0, -3, 0);
                g.SateliteTargetPoints = new[] { new GameObject("to").transform };
                g.SateliteTargetPoints[0].position = new Vector3(0, 4, 0);
            });
            // The game is over once the active scene is named "VideoPlayer".
            Func<bool> over = () => SceneManager.GetActiveScene().name == "VideoPlayer";
            for (int shot = 0; !over(); shot++)
            {
                Assert.True(shot < 30, "no end after 30 satellites");
                // Before each shot the test waits until no ColliderEventSystem exists and a
                // Planete sequence with a bare anchor is between x = -0.9 and -0.5, just short of
                // x = 0, where both satellite points lie.
                Assert.True(Player.RunUntil(() => over() || UnityEngine.Object.FindObjectsOfType<ColliderEventSystem>().Length == 0
                    && UnityEngine.Object.FindObjectsOfType<ObjectSequence>().Any(p => p.name.StartsWith("Planete") && Bare(p)
                        && p.transform.position.x > -0.9f && p.transform.position.x < -0.5f), 30));
                // The arrow is clicked only if the game did not end while waiting.
                if (!over()) Host.ClickOn(arrow);
            }
            Assert.Equal("c2o7g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);
        }

        // ---- Soccer_TeamMain: pick the smaller team, fill it from the bench, then check ----

        static ObjectSequence[] Players(string name, int count, Vector3 first, Transform parent)
        {
            // Each player is a three-child sequence with a collider, set to child 0 and left
            // inactive; the tests count active players to learn the team sizes.
            var group = new GameObject(name).transform;
            group.SetParent(parent, false);
            var players = new ObjectSequence[count];
            for (int i = 0; i < count; i++)
            {
                players[i] = Host.Sequence(name + i, 3, first + new Vector3(1.2f * i, 0, 0), group);
                players[i].gameObject.AddComponent<BoxCollider2D>();
                players[i].setCurrentChildIndex(0);
                players[i].gameObject.SetActive(false);
            }
            return players;
        }

        static Soccer_TeamMain SoccerGame(int hearts)
        {
            // The template is inactive, and FindObjectsOfType skips inactive objects, so NewTeam
            // never returns the template itself.
            var template = new GameObject("team");
            template.SetActive(false);
            Soccer_TeamController team = template.AddComponent<Soccer_TeamController>();
            // Left players stand at x = -6 to -1.2 and right players at x = 1.2 to 6, 1.2 apart;
            // the four bench players sit from x = -2 along y = -3.
            team.leftTeamPlayers = Players("left", 5, new Vector3(-6, 0, 0), template.transform);
            team.rightTeamPlayers = Players("right", 5, new Vector3(1.2f, 0, 0), template.transform);
            team.sittingPlayers = Players("bench", 4, new Vector3(-2, -3, 0), template.transform);
            // clickableShapes[0] is the left side at x = -3.6 and [1] the right side at x = 3.6;
            // the tests index them as 0 for left and 1 for right.
            team.clickableShapes = new[] { -3.6f, 3.6f }.Select(x => Host.Sprite("side", new Vector3(x, 3, 0), template.transform).GetComponent<SpriteRenderer>()).ToArray();
            // The check button is a child named "check", which Check finds by that name under the
            // team's transform.
            Host.Set(team, "checkButton", Host.Sprite("check", new Vector3(0, 3, 0), template.transform));
            Host.Set(team, "splashFX", Host.Effect());
            return Host.Make<Soccer_TeamMain>("Soccer", g =>
            {
                g.lifeHud = Host.Lives(hearts);
                g.clickClip = Host.Clip("click"); g.goodClip = Host.Clip("good"); g.badClip = Host.Clip("bad");
                // Two camera positions, at x = 20 and x = 40.
                g._positions = new[] { 20f, 40f }.Select(x => { var t = new GameObject("at" + x).transform; t.position = new Vector3(x, 0, 0); return t; }).ToArray();
                g._cam = Camera.main.transform;
                g.teamController = team;
                g.toAsk = 2;
            });
        }

        static Soccer_TeamController NewTeam(Soccer_TeamController last)
        {
            Soccer_TeamController team = null;
            // The test waits for an active team controller other than the previous one, then steps
            // once before returning it.
            Assert.True(Player.RunUntil(() => (team = UnityEngine.Object.FindObjectsOfType<Soccer_TeamController>().FirstOrDefault(t => t != last)) != null, 10));
            Player.Step();
            return team;
        }

        static GameObject Check(Soccer_TeamController team) { return team.transform.Find("check").gameObject; }

        [Fact]
        public void SoccerTeamsAreEvenedFromTheBenchAndLostOnWrongSidesAndChecks()
        {
            Host.ChapterGame(6, 3);
            SoccerGame(3);
            Soccer_TeamController team = null;
            for (int round = 0; round < 2; round++)
            {
                team = NewTeam(team);
                int left = team.leftTeamPlayers.Count(p => p.gameObject.activeSelf), right = team.rightTeamPlayers.Count(p => p.gameObject.activeSelf);
                // small is 0 when the left team has fewer players and 1 otherwise, so a tie picks
                // the right side.
                int small = left < right ? 0 : 1;
                // In round 0 the larger side is clicked first, costing one of the 3 hearts.
                if (round == 0) Host.ClickOn(team.clickableShapes[1 - small].gameObject);
                Host.ClickOn(team.clickableShapes[small].gameObject);
                // The bench fills the gap one player at a time, each time clicking the first
                // still-active one: with left 2 and right 4, the test clicks side 0, then two
                // bench players, then check.
                for (int i = 0; i < Math.Abs(left - right); i++)
                    Host.ClickOn(team.sittingPlayers.First(p => p.gameObject.activeSelf).gameObject);
                Host.ClickOn(Check(team));
            }
            Assert.Equal("c6o3g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(6, 3);
            SoccerGame(2);
            team = NewTeam(null);
            // The losing run clicks the larger side, index 1 when left is smaller, and checks
            // without filling from the bench.
            Host.ClickOn(team.clickableShapes[team.leftTeamPlayers.Count(p => p.gameObject.activeSelf) < team.rightTeamPlayers.Count(p => p.gameObject.activeSelf) ? 1 : 0].gameObject);
            Host.ClickOn(Check(team));
            Assert.Equal("c6o3b.mp4", Host.Outcome());
        }

        // ---- SyllableSnowmanCountGame: the snowman of the word's syllable count jumps ----

        static SyllableSnowmanCountGame SnowmanGame(int hearts)
        {
            // The board prefab shows one of four word sprites; its child index is the word index
            // that WordGroup turns into a group.
            GameObject words = Player.NewPrefab("board");
            for (int i = 0; i < 4; i++) Host.Sprite("word" + i, Vector3.zero, words.transform);
            ObjectBoardController board = words.AddComponent<ObjectBoardController>();
            board.moveDuration = 0.5f; board.START_Y = 8; board.SCREEN_Y = 2;
            return Host.Make<SyllableSnowmanCountGame>("Snowmen", g =>
            {
                g.lifeHud = Host.Lives(hearts);
                g.clips = Host.Clips("word", 4);
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad"); g.jumpFXClip = Host.Clip("jump");
                g.starsFX = Host.Effect();
                g.relistenButton = Host.Sprite("relisten", new Vector3(8, 4, 0));
                // Snowman 0 stands at x = -3 and snowman 1 at x = 3; snowman i answers group i.
                g.snowmans = new[] { -3f, 3f }.Select(x =>
                {
                    SnowmanController snowman = Host.Sprite("snowman", new Vector3(x, -2, 0)).AddComponent<SnowmanController>();
                    snowman.jumpDuration = 0.5f; snowman.jumpPower = 1; snowman.jumpValue = -2;
                    snowman.scaleDuration = 0.2f; snowman.scaleValue = 0.8f;
                    return (Snowman)snowman;
                }).ToArray();
                g.boardPrefab = board;
                g.groupsCount = 2;
                // Words 0 and 1 form group 0 and words 2 and 3 form group 1, which is why
                // WordGroup splits the child index at 2.
                g.groups = new List<GroupDefinition> { new GroupDefinition { group = new[] { 0, 1 } }, new GroupDefinition { group = new[] { 2, 3 } } };
                g.toAsk = 3;
            });
        }

        /// <summary>The syllable group of the word on the board once the snowmen can be clicked.</summary>
        static int WordGroup(ObjectBoardController last)
        {
            ObjectBoardController board = null;
            // The test waits for a new board that has come down to SCREEN_Y, compared with
            // Mathf.Approximately because the board arrives by a float tween.
            Assert.True(Player.RunUntil(() => (board = UnityEngine.Object.FindObjectOfType<ObjectBoardController>()) != null && board != last
                && Mathf.Approximately(board.transform.position.y, board.SCREEN_Y), 10));
            Player.Step();
            return board.CurrentChildIndex < 2 ? 0 : 1;
        }

        [Fact]
        public void SnowmenJumpForTheWordsSyllablesAndWrongJumpsCostLives()
        {
            Host.ChapterGame(2, 9);
            SyllableSnowmanCountGame game = SnowmanGame(3);
            ObjectBoardController last = null;
            for (int round = 0; round < 3; round++)
            {
                int group = WordGroup(last);
                last = UnityEngine.Object.FindObjectOfType<ObjectBoardController>();
                if (round == 0)
                {
                    // Round 0 clicks the other snowman first and lets a second pass before the
                    // right click.
                    Host.ClickOn(game.snowmans[1 - group].gameObject);
                    Player.RunFor(1);
                }
                Host.ClickOn(game.snowmans[group].gameObject);
            }
            Assert.Equal("c2o9g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(2, 9);
            game = SnowmanGame(1);
            // With 1 heart, a single click on the wrong snowman loses.
            Host.ClickOn(game.snowmans[1 - WordGroup(null)].gameObject);
            Assert.Equal("c2o9b.mp4", Host.Outcome());
        }

        // ---- TransportMediumGame: send each vehicle to its medium by its arrow or the medium ----

        static readonly int[] VehicleMediums = { 0, 0, 1, 1, 2, 2 };

        static TransportMediumGame TransportGame(int hearts)
        {
            GameObject bubble = Player.NewPrefab("bubble");
            ObjectSequence vehicles = Host.Sequence("vehicles", 0, Vector3.zero, bubble.transform);
            for (int i = 0; i < VehicleMediums.Length; i++)
            {
                var vehicle = new GameObject("vehicle" + i);
                vehicle.transform.SetParent(vehicles.transform, false);
                // Each vehicle's name carries its index after the 7-letter prefix "vehicle", which
                // ShownMedium parses.
                vehicle.AddComponent<Vehicle>().vehicleName = "vehicle" + i;
            }
            VehicleBubble prefab = bubble.AddComponent<VehicleBubble>();
            prefab.vehicles = vehicles;
            prefab.vehicleTypes = VehicleMediums;
            // Holder places three sprites at x = -4, 0 and 4 on height y and stores them in items,
            // so arrow i and medium i share an x.
            Transform Holder(string name, float y, GameObject[] items)
            {
                var holder = new GameObject(name).transform;
                for (int i = 0; i < 3; i++) items[i] = Host.Sprite(name + i, new Vector3(-4 + 4 * i, y, 0), holder);
                return holder;
            }
            return Host.Make<TransportMediumGame>("Transport", g =>
            {
                g.lifeHud = Host.Lives(hearts);
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad");
                g.clips = Host.Clips("vehicle", VehicleMediums.Length);
                g.arrows = new GameObject[3]; g.mediums = new GameObject[3];
                g.arrowHolder = Holder("arrow", -3, g.arrows);
                g.mediumHolder = Holder("medium", 3, g.mediums);
                // Vehicles head for the medium objects themselves as their mid targets.
                g.vehicleMidTargets = g.mediums.Select(m => m.transform).ToArray();
                g.QuestionSpawnPoint = new GameObject("from").transform;
                g.QuestionSpawnPoint.position = new Vector3(0, 8, 0);
                // The target point is left at the origin, which is the spot ShownMedium waits for
                // a bubble to reach.
                g.QuestionTargetPoint = new GameObject("to").transform;
                g.relistenButton = Host.Sprite("relisten", new Vector3(8, 4, 0));
                g.bubuHead = Host.Sequence("bubu", 3, new Vector3(-8, 4, 0));
                g.vehiclePrefab = prefab;
                g.toAsk = 4;
            });
        }

        /// <summary>The medium of the vehicle that has just come down to be sorted.</summary>
        static int ShownMedium(VehicleBubble last)
        {
            VehicleBubble bubble = null;
            // A bubble at exactly Vector3.zero has reached the target point; bubbles equal to last
            // are skipped.
            Assert.True(Player.RunUntil(() => (bubble = UnityEngine.Object.FindObjectsOfType<VehicleBubble>().FirstOrDefault(b => b != last && b.transform.position == Vector3.zero)) != null, 10));
            Player.Step();
            // Substring(7) strips "vehicle", e.g. "vehicle4" → 4 → medium 2.
            return VehicleMediums[int.Parse(bubble.vehicles.CurrentChild.GetComponent<Vehicle>().vehicleName.Substring(7))];
        }

        [Fact]
        public void VehiclesGoToTheirMediumByArrowOrMediumAndWrongOnesCostLives()
        {
            Host.ChapterGame(3, 8);
            TransportMediumGame game = TransportGame(3);
            VehicleBubble last = null;
            for (int round = 0; round < 4; round++)
            {
                int medium = ShownMedium(last);
                last = UnityEngine.Object.FindObjectsOfType<VehicleBubble>().First(b => b.transform.position == Vector3.zero);
                if (round == 0) Host.ClickOn(game.arrows[(medium + 1) % 3]);
                // Even rounds answer with the arrow and odd rounds with the medium, both at index
                // medium; round 0 first clicks the next arrow, costing a heart.
                Host.ClickOn((round % 2 == 0 ? game.arrows : game.mediums)[medium]);
            }
            Assert.Equal("c3o8g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(3, 8);
            game = TransportGame(2);
            int shown = ShownMedium(null);
            // With 2 hearts, a wrong arrow and then a wrong medium lose: for medium 0 these are
            // arrow 1 and medium 2.
            Host.ClickOn(game.arrows[(shown + 1) % 3]);
            Host.ClickOn(game.mediums[(shown + 2) % 3]);
            Assert.Equal("c3o8b.mp4", Host.Outcome());
        }

        // ---- VowelsCountMain: click the wand with the number of vowels in the shown word ----

        static readonly string[] VowelWords = { "urs", "casa", "pisica", "minge", "elefant" };
        /// <summary>
        /// The counts match the words: urs 1, casa 2, pisica 3, minge 2, elefant 3.
        /// </summary>
        static readonly int[] VowelCounts = { 1, 2, 3, 2, 3 };

        static VowelsWandEventListener[] VowelsGame(int hearts)
        {
            // Each word sprite is named after its word, so ShownVowels finds the shown word
            // through the element's CurrentChild name.
            GameObject words = Player.NewPrefab("word");
            foreach (string word in VowelWords) Host.Sprite(word, Vector3.zero, words.transform);
            words.AddComponent<_2dxFX_DesintegrationFX>();
            VowelsElement element = words.AddComponent<VowelsElement>();
            Host.Set(element, "particle", new GameObject("particle"));
            Host.Set(element, "elementMoveDuration", 0.5f);
            var wands = new VowelsWandEventListener[3];
            for (int i = 0; i < 3; i++)
            {
                // Wand i carries number i + 1 and sits at x = -3 + 3i, so the right wand for n
                // vowels is wands[n - 1].
                wands[i] = Host.Sprite("wand" + (i + 1), new Vector3(-3 + 3 * i, -6, 0)).AddComponent<VowelsWandEventListener>();
                Host.Set(wands[i], "wandNumber", i + 1);
                Host.Set(wands[i], "Y_POSITION", -3f);
                Host.Set(wands[i], "moveDuration", 0.3f);
            }
            Host.Make<VowelsCountMain>("Vowels", g =>
            {
                g.lifeHud = Host.Lives(hearts);
                g.clips = VowelWords.Select(w => Host.Clip(w)).ToArray();
                g.elementGoodClip = Host.Clip("good"); g.elementBadClip = Host.Clip("bad");
                g.relistenButton = Host.Sprite("relisten", new Vector3(8, 4, 0));
                g.elfSequence = Host.Sequence("elf", 2, new Vector3(-8, 4, 0));
                g.vowelsSpanwer = Host.Make<VowelsSpawner>("spawner", v =>
                {
                    Host.Set(v, "vowelsElementPrefab", element);
                    // The spawner gets a copy of the wands array.
                    Host.Set(v, "wands", wands.ToArray());
                    Host.Set(v, "ELEMENT_SPAWN_Y", 8f);
                    Host.Set(v, "ELEMENT_SCREEN_Y", 2f);
                    Host.Set(v, "toAsk", 3);
                });
            });
            return wands;
        }

        /// <summary>The number of vowels of the word shown once the wands are up.</summary>
        static int ShownVowels(VowelsWandEventListener[] wands, ref VowelsElement last)
        {
            // last is copied to before because a ref parameter cannot be used inside a lambda.
            VowelsElement shown = null, before = last;
            Assert.True(Player.RunUntil(() => (shown = UnityEngine.Object.FindObjectsOfType<VowelsElement>().FirstOrDefault(e => e != before)) != null && wands.All(w => w.Active), 10));
            last = shown;
            // The shown word's name gives its index in VowelWords, and that index gives its vowel
            // count.
            return VowelCounts[Array.IndexOf(VowelWords, shown.CurrentChild.name)];
        }

        [Fact]
        public void VowelWandsAreWonByTheWordsVowelCountAndLostByWrongWands()
        {
            Host.ChapterGame(5, 4);
            VowelsWandEventListener[] wands = VowelsGame(3);
            VowelsElement last = null;
            for (int round = 0; round < 3; round++)
            {
                int vowels = ShownVowels(wands, ref last);
                // vowels % 3 is never vowels - 1 for counts 1 to 3: 1 → wand 2, 2 → wand 3, 3 →
                // wand 1.
                if (round == 0) Host.ClickOn(wands[vowels % 3].gameObject);
                Host.ClickOn(wands[vowels - 1].gameObject);
                // The element is copied into a local so the lambda below keeps this round's word
                // even after last changes.
                VowelsElement word = last;
                if (round == 0) Host.HitchNear(() => word.GetComponent<_2dxFX_DesintegrationFX>().Desintegration, 1);
            }
            Assert.Equal("c5o4g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(5, 4);
            wands = VowelsGame(2);
            last = null;
            int count = ShownVowels(wands, ref last);
            // Both clicks miss the right wand: for count 2 the run clicks indexes 2 and 0, while
            // the right one is 1.
            Host.ClickOn(wands[count % 3].gameObject);
            Host.ClickOn(wands[(count + 1) % 3].gameObject);
            Assert.Equal("c5o4b.mp4", Host.Outcome());
        }

        // ---- ZumaGameController: click an object beside its like and the pair goes to the fir ----

        static ZumaGameController ZumaGame(int hearts)
        {
            // Points at x = -8 and 8 form a two-point path; the first point is also where objects
            // spawn.
            var points = new[] { -8f, 8f }.Select(x => { var t = new GameObject("point").transform; t.position = new Vector3(x, 0, 0); return t; }).ToArray();
            Host.Make<ZumaPath>("path", p =>
            {
                p.lineRenderer = p.gameObject.AddComponent<LineRenderer>();
                p.pathes = new List<ZumaPath.PathPoint> { new ZumaPath.PathPoint { pointToObject = points[0], nextPoint = points[1] }, new ZumaPath.PathPoint { pointToObject = points[1] } };
            });
            // A kinematic body tagged "wall" stands at x = -4 on the path.
            GameObject wall = Host.Sprite("wall", new Vector3(-4, 0, 0));
            wall.tag = "wall";
            wall.AddComponent<Rigidbody2D>().isKinematic = true;
            GameObject kinds = Player.NewPrefab("zuma");
            // Three kinds "0" to "2"; the code needs each sprite to carry a BoxCollider2D so it
            // can be set as a trigger.
            for (int i = 0; i < 3; i++) Host.Sprite(i.ToString(), Vector3.zero, kinds.transform).GetComponent<BoxCollider2D>().isTrigger = true;
            ZumaObject prefab = kinds.AddComponent<ZumaObject>();
            prefab.speed = 2;
            return Host.Make<ZumaGameController>("Zuma", g =>
            {
                g.lifeHud = Host.Lives(hearts);
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad");
                g.starsFX = Host.Effect(); g.poofFX = Host.Effect();
                // Six fir sequences at x = -3 to 2, all inactive; the winning test expects fir 0
                // active after two pairs.
                g.firObjects = Enumerable.Range(0, 6).Select(i => Host.Sequence("fir" + i, 3, new Vector3(-3 + i, 4, 0))).ToArray();
                foreach (ObjectSequence fir in g.firObjects) fir.gameObject.SetActive(false);
                g.zumaObjectPrefab = prefab;
                g.spawnpoint = points[0];
                g.rate = 1;
            });
        }

        /// <summary>A clickable object of the line whose neighbours are both alike (false) or one of them alike (true).</summary>
        static ZumaObject Clickable(ZumaGameController game, bool withLike)
        {
            ZumaObject found = null;
            Assert.True(Player.RunUntil(() =>
            {
                var line = game.spawnedZumaObjects;
                // Indexes 0 and Count - 1 are skipped because a candidate needs a neighbour on
                // both sides, and null entries in the line are passed over.
                for (int i = 1; i < line.Count - 1; i++)
                    if (line[i] != null && line[i].canClick && line[i - 1] != null && line[i + 1] != null
                        && (line[i - 1].CurrentChildIndex == line[i].CurrentChildIndex || line[i + 1].CurrentChildIndex == line[i].CurrentChildIndex) == withLike)
                        return (found = line[i]) != null;
                return false;
            }, 30));
            return found;
        }

        [Fact]
        public void ZumaPairsFillTheFirAndLoneObjectsCostLives()
        {
            Host.ChapterGame(4, 1);
            ZumaGameController game = ZumaGame(2);
            for (int pair = 0; pair < 2; pair++)
            {
                // Two clicks on objects with a like neighbour, each followed by 0.6 seconds, are
                // enough to win.
                Host.ClickOn(Clickable(game, true).CurrentChild);
                Player.RunFor(0.6f);
            }
            Assert.True(game.firObjects[0].gameObject.activeSelf);
            Assert.Equal("c4o1g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.ChapterGame(4, 1);
            game = ZumaGame(1);
            // With 1 heart, clicking an object with no like neighbour loses.
            Host.ClickOn(Clickable(game, false).CurrentChild);
            Assert.Equal("c4o1b.mp4", Host.Outcome());
        }
    }
}
