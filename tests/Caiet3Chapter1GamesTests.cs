using System.Linq;
using Scripts.Games.Game1;
using Scripts.Games.Game11;
using Scripts.Games.Game15;
using DG.Tweening;
using SelbeRio.Common;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Program.Tests.Caiet3Chapter1Scene;

namespace Program.Tests
{
    public class Caiet3Chapter1GamesTests
    {
        // ---- MusicalGame: click the instruments in the order their sounds were heard ----

        static ObjectSequence[] MusicalGame(int hearts)
        {
            // Three instruments stand side by side at x = -3, 0 and 3, and the array is returned
            // so the tests can click them and read which child each one shows.
            var instruments = Enumerable.Range(0, 3).Select(i => Host.Clickable("instrument" + i, 3, new Vector3(-3 + 3 * i, 0, 0))).ToArray();
            Host.Make<MusicalGame>("MusicalGame", g =>
            {
                g.instruments = instruments;
                g.instrumentSounds = Host.Clips("kind", 3);
                g.correctSound = Host.Clip("correct"); g.wrongSound = Host.Clip("wrong");
                g.relistenButton = Host.Sprite("relisten", new Vector3(6, -3, 0));
                // The winning run passes 3 hearts and the losing run 2, so two wrong clicks must
                // be enough to reach the losing movie.
                g.lifeHUD = Host.Lives(hearts);
            });
            return instruments;
        }

        /// <summary>Waits until the heard sequence ends and clicks, for each sound, the instrument that
        /// shows its kind (or, when wrong, one that does not); returns how many sounds were heard.</summary>
        static int RepeatHeard(ObjectSequence[] instruments, Ear ear, bool right)
        {
            Assert.True(Player.RunUntil(() => ear.Done, 10));
            // The heard names are copied before the list is cleared, so the next call only sees
            // sounds heard after this one.
            string[] heard = ear.heard.ToArray();
            ear.heard.Clear();
            // Substring(4) drops the four letters of the kind prefix given to Host.Clips, so a
            // heard name such as kind2 is compared as 2 with the name of the child an instrument
            // shows. First takes the first instrument whose match agrees with right, and it throws
            // if none does.
            foreach (string kind in heard)
                Host.ClickOn(instruments.First(i => (i.CurrentChild.name == kind.Substring(4)) == right).gameObject);
            return heard.Length;
        }

        [Fact]
        public void MusicalGameIsWonByRepeatingTwoSequencesOfEachLengthAndLostByWrongInstruments()
        {
            Host.CaietGame(3, 1, 1);
            ObjectSequence[] instruments = MusicalGame(3);
            Ear ear = Listen();
            // Six rounds are answered, and the heard sequences must grow as 1, 1, 2, 2, 3, 3
            // before the game ends.
            int[] lengths = Enumerable.Range(0, 6).Select(q => RepeatHeard(instruments, ear, true)).ToArray();
            Assert.Equal(new[] { 1, 1, 2, 2, 3, 3 }, lengths);
            // The three instruments must show three different kinds, so each heard kind matches
            // exactly one instrument.
            Assert.Equal(3, instruments.Select(i => i.CurrentChildIndex).Distinct().Count());
            Assert.Equal("c3c3o1g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.CaietGame(3, 1, 1);
            instruments = MusicalGame(2);
            ear = Listen();
            Assert.True(Player.RunUntil(() => ear.Done, 10));
            // Every instrument that does not show the first heard kind is clicked; when the kinds
            // differ that is two of the three, which must lose with two hearts.
            foreach (ObjectSequence wrong in instruments.Where(i => i.CurrentChild.name != ear.heard[0].Substring(4)).ToArray())
                Host.ClickOn(wrong.gameObject);
            Assert.Equal("c3c3o1b.mp4", Host.Outcome());
        }
        // ---- BuburuzaGame: give the bottom ladybird the dots that make eight with the top one ----

        static BuburuzaGame BuburuzaGame(int hearts)
        {
            // Each ladybird gets seven dot sprites as its children, from x = -3 to 3 at its own
            // height y.
            Buburuza Ladybird(string name, float y) => Host.Make<Buburuza>(name, b =>
                b.dots = Enumerable.Range(0, 7).Select(i => Host.Sprite("dot" + i, new Vector3(-3 + i, y, 0), b.transform)).ToArray());
            return Host.Make<BuburuzaGame>("BuburuzaGame", g =>
            {
                g.topBuburuza = Ladybird("top", 2); g.bottomBuburuza = Ladybird("bottom", -2);
                // Each number sequence has eight children, so its shown index reads 0 to 7, which
                // covers every dot count a ladybird can show.
                g.topNumber = Host.Sequence("topNumber", 8, new Vector3(5, 2, 0));
                g.bottomNumber = Host.Sequence("bottomNumber", 8, new Vector3(5, -2, 0));
                g.addButton = Host.Sprite("add", new Vector3(-6, -1, 0));
                g.minusButton = Host.Sprite("minus", new Vector3(-6, -3, 0));
                g.checkButton = Host.Sprite("check", new Vector3(7, -4, 0));
                g.goodEffect = Host.Effect();
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad"); g.clickFXClip = Host.Clip("click");
                g.toAsk = 3; g.lifeHUD = Host.Lives(hearts);
            });
        }

        /// <summary>Waits for a new question (the bottom ladybird empty), adds dots up to the given
        /// count and checks.</summary>
        static void AnswerDots(BuburuzaGame game, System.Func<int, int> dots)
        {
            // A new question is recognised by an empty bottom ladybird while the add button is
            // active.
            Assert.True(Player.RunUntil(() => game.bottomBuburuza.DotCount == 0 && game.addButton.activeSelf, 5));
            int top = (int)game.topNumber.CurrentChildIndex;
            Assert.Equal(top, game.topBuburuza.DotCount);
            // Add is clicked from the current bottom count up to dots(top); with top = 3 and the
            // rule 8 - top, that is five clicks.
            for (int i = game.bottomBuburuza.DotCount; i < dots(top); i++) Host.ClickOn(game.addButton);
            Assert.Equal(dots(top), (int)game.bottomNumber.CurrentChildIndex);
            Host.ClickOn(game.checkButton);
        }

        [Fact]
        public void BuburuzaGameIsWonByMakingEightDotsAndLostByOtherSums()
        {
            Host.CaietGame(3, 1, 11);
            BuburuzaGame game = BuburuzaGame(3);
            for (int q = 0; q < 3; q++)
                AnswerDots(game, top => 8 - top);
            Assert.Equal("c3c3o11g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.CaietGame(3, 1, 11);
            game = BuburuzaGame(2);
            // With no dots added the sum is just the top count, which cannot be eight because a
            // ladybird has at most seven dots.
            AnswerDots(game, top => 0);
            Host.ClickOn(game.checkButton);
            // One heart of the two is left here, so the game must still be running.
            Assert.Equal(1, game.lifeHUD._currentLifes);
            // One dot is added to stay wrong, with the bottom still empty. Seven on top plus one
            // would make eight, so in that case the loop starts at -1 and adds two dots.
            for (int i = game.topBuburuza.DotCount == 7 ? -1 : 0; i < 1; i++) Host.ClickOn(game.addButton);
            Host.ClickOn(game.checkButton);
            Assert.Equal("c3c3o11b.mp4", Host.Outcome());
        }
        // ---- LetterNGame: click the missing N in the shown word ----

        static LetterNGame LetterNGame(int hearts)
        {
            ObjectSequence words = Host.Sequence("words", 3, new Vector3(0, -2, 0));
            // Every word gets four letters at x = -3, -1, 1 and 3. One of them, at a random place
            // from 0 to 3 because the int Random.Range excludes 4, is named N and the rest are
            // named A.
            foreach (GameObject word in words.children)
            {
                int n = Random.Range(0, 4);
                for (int i = 0; i < 4; i++) Host.Sprite(i == n ? "N" : "A", new Vector3(-3 + 2 * i, -2, 0), word.transform);
            }
            return Host.Make<LetterNGame>("LetterNGame", g =>
            {
                g.words = words;
                g.images = Host.Sequence("images", 3, new Vector3(0, 2, 0));
                g.imageClips = Enumerable.Range(0, 3).Select(i => Host.Clip(i.ToString())).ToArray();
                g.relistenButton = Host.Sprite("relisten", new Vector3(6, 3, 0));
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad");
                g.toAsk = 3; g.lifeHUD = Host.Lives(hearts);
            });
        }

        /// <summary>Waits for a word whose N is missing and returns that N.</summary>
        static GameObject MissingN(LetterNGame game)
        {
            GameObject n = null;
            // The lambda reads the current word's N on every poll, so after the wait n is the N
            // whose alpha reached 0, which the test takes as the missing letter.
            Assert.True(Player.RunUntil(() => (n = game.words.CurrentChild.transform.Find("N").gameObject).GetComponent<SpriteRenderer>().color.a == 0, 5));
            return n;
        }

        [Fact]
        public void LetterNGameIsWonByFindingTheNOfEachWordAndLostByOtherLetters()
        {
            Host.CaietGame(3, 1, 12);
            LetterNGame game = LetterNGame(3);
            var shown = new System.Collections.Generic.List<uint>();
            for (int q = 0; q < 3; q++)
            {
                GameObject n = MissingN(game);
                shown.Add(game.words.CurrentChildIndex);
                // The picture shown must have the same index as the word.
                Assert.Equal(game.words.CurrentChildIndex, game.images.CurrentChildIndex);
                Host.ClickOn(n);
                // After one second the clicked N must be fully visible again.
                Player.RunFor(1f);
                Assert.Equal(1f, n.GetComponent<SpriteRenderer>().color.a);
            }
            // The three questions must use three different words.
            Assert.Equal(3, shown.Distinct().Count());
            Assert.Equal("c3c3o12g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.CaietGame(3, 1, 12);
            game = LetterNGame(2);
            MissingN(game);
            // Two letters other than the N of the current word are clicked, which is enough to
            // lose with two hearts.
            foreach (Transform letter in game.words.CurrentChild.transform.Cast<Transform>().Where(t => t.name != "N").Take(2).ToArray())
                Host.ClickOn(letter.gameObject);
            Assert.Equal("c3c3o12b.mp4", Host.Outcome());
        }
        // ---- ClockGame: click the digital clock that shows the hour of the hands ----

        static ClockGame ClockGame(int hearts)
        {
            Clock Digital(int i)
            {
                // Each digital clock is a sprite with a Clock, and its hour sequence of ten
                // children sits on it as its child.
                var go = Host.Sprite("clock" + i, new Vector3(-4 + 4 * i, -3, 0));
                Clock clock = go.AddComponent<Clock>();
                clock.hour = Host.Sequence("hour", 10, go.transform.position, go.transform);
                return clock;
            }
            return Host.Make<ClockGame>("ClockGame", g =>
            {
                g.digitalClock = Enumerable.Range(0, 3).Select(Digital).ToArray();
                // The hour hand is a bare transform whose z angle the game turns and HandHour
                // reads.
                g.hourHand = new GameObject("hourHand").transform;
                g.bubuMouth = Host.Sequence("bubuMouth", 3, new Vector3(6, 3, 0));
                g.starFX = Host.Effect();
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad");
                g.toAsk = 3; g.lifeHUD = Host.Lives(hearts);
            });
        }

        /// <summary>The hour the hand points at, read as a child reads the clock.</summary>
        static int HandHour(ClockGame game)
        {
            // Positive z turns anticlockwise, so 360 minus z gives clockwise degrees from twelve,
            // 30 per hour. For example, z = 270 gives 90 / 30 = 3, and z = 0 gives 12, which % 12
            // reads as 0.
            return Mathf.RoundToInt((360 - game.hourHand.eulerAngles.z) / 30) % 12;
        }

        /// <summary>Waits for the hand to point at a new hour and returns the clocks that show it or not.</summary>
        static Clock[] Clocks(ClockGame game, ref int hour, bool showingIt)
        {
            // Through ref, hour carries the last reading between calls, so each call waits for the
            // hand to reach a different hour.
            int last = hour;
            Assert.True(Player.RunUntil(() => HandHour(game) != last, 5));
            int now = hour = HandHour(game);
            // A clock shows the hour when the name of its current hour child is that number
            // written as digits, such as 3.
            return game.digitalClock.Where(c => (c.hour.CurrentChild.name == now.ToString()) == showingIt).ToArray();
        }

        [Fact]
        public void ClockGameIsWonByMatchingTheHandsAndLostByOtherHours()
        {
            Host.CaietGame(3, 1, 15);
            ClockGame game = ClockGame(3);
            int hour = 0;
            for (int q = 0; q < 3; q++)
            {
                Clock[] right = Clocks(game, ref hour, true);
                Assert.Single(right);
                // The three clocks must show three different hours, so exactly one of them is
                // right.
                Assert.Equal(3, game.digitalClock.Select(c => c.hour.CurrentChildIndex).Distinct().Count());
                Host.ClickOn(right[0].gameObject);
            }
            Assert.Equal("c3c3o15g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.CaietGame(3, 1, 15);
            game = ClockGame(2);
            hour = 0;
            // All clocks that do not show the hour are clicked: with three different clocks that
            // is two wrong answers against two hearts.
            foreach (Clock wrong in Clocks(game, ref hour, false))
                Host.ClickOn(wrong.gameObject);
            Assert.Equal("c3c3o15b.mp4", Host.Outcome());
        }
        // ---- BubuArcherGame: shoot the arrow at the target that shows a good element ----

        static BubuArcherGame BubuArcherGame(int hearts)
        {
            ObjectSequence Target(int i)
            {
                var go = new GameObject("target" + i);
                go.transform.position = new Vector3(-3 + 4 * i, 2, 0);
                go.AddComponent<BoxCollider2D>();
                // Each target gets a 2D collider and two sequences of three elements. The good
                // sequence is made first, so it is child 0 of the target's ObjectSequence, which
                // ArcherTargets reads as good. Element names get the prefix so the test can check
                // what is shown.
                foreach (string kind in new[] { "good", "bad" })
                    foreach (GameObject element in Host.Sequence(kind, 3, go.transform.position, go.transform).children)
                        element.name = kind + element.name;
                return go.AddComponent<ObjectSequence>();
            }
            Camera.main.gameObject.AddComponent<OBNORIXCam>();
            var archer = new GameObject("archer").AddComponent<MouseLook>();
            archer.transform.position = new Vector3(-7, -3, 0);
            Transform arrow = new GameObject("arrow").transform;
            // Passing false keeps the local values given next, instead of keeping the arrow's
            // world place under the new parent.
            arrow.SetParent(archer.transform, false);
            arrow.localPosition = new Vector3(1, 0, 0);
            return Host.Make<BubuArcherGame>("BubuArcherGame", g =>
            {
                g.archerTargets = Enumerable.Range(0, 3).Select(Target).ToArray();
                g.arrow = arrow;
                g.elementsClips = Host.Clips("good", 3).Concat(Host.Clips("bad", 3)).ToArray();
                g.bubuHead = Host.Sequence("bubuHead", 2, new Vector3(-7, 0, 0));
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad"); g.hitFX = Host.Clip("hit");
                g.starsFX = Host.Effect(); g.toAsk = 2; g.lifeHud = Host.Lives(hearts);
            });
        }

        /// <summary>Waits for the arrow to be back on the bow and returns the targets that show a good
        /// element (or the others).</summary>
        static ObjectSequence[] ArcherTargets(BubuArcherGame game, bool good)
        {
            Player.Step();
            // The arrow counts as back on the bow once it has a parent again.
            Assert.True(Player.RunUntil(() => game.arrow.parent != null, 5));
            return game.archerTargets.Where(t => (t.CurrentChildIndex == 0) == good).ToArray();
        }

        [Fact]
        public void BubuArcherGameIsWonByShootingGoodTargetsAndLostByBadOnes()
        {
            Host.CaietGame(3, 1, 5);
            BubuArcherGame game = BubuArcherGame(3);
            Transform archer = game.arrow.parent;
            for (int rounds = 0; SceneManager.GetActiveScene().name != "VideoPlayer"; rounds++)
            {
                // The loop is bounded at toAsk + 2 rounds, so a game that never reaches the movie
                // scene fails instead of looping forever.
                Assert.True(rounds < game.toAsk + 2, "the game did not end");
                ObjectSequence good = ArcherTargets(game, true).Single();
                Assert.StartsWith("good", good.CurrentChild.GetComponent<ObjectSequence>().CurrentChild.name);
                Player.MoveMouseTo(good.transform.position);
                Player.Step();
                Vector3 aim = good.transform.position - archer.position;
                // The archer must point at the target to one decimal place. For target 0 at (-3,
                // 2) seen from (-7, -3), the aim is (4, 5) and atan2(5, 4) is about 51.3 degrees.
                // Every target lies above and right of the archer, so the angle stays between 0
                // and 90 and needs no wrapping against eulerAngles.z.
                Assert.Equal(Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg, archer.eulerAngles.z, 1);
                Host.ClickOn(good.gameObject);
                // arrowSpeed serves as the flight time: after it and 0.05 s more, the arrow must
                // sit on the target.
                Player.RunFor(game.arrowSpeed + 0.05f);
                Assert.True(Vector3.Distance(good.transform.position, game.arrow.position) < 0.01f);
                // This wait is not asserted, because the loop condition tells whether the game
                // ended or the arrow came back.
                Player.RunUntil(() => game.arrow.parent != null || SceneManager.GetActiveScene().name == "VideoPlayer", 5);
            }
            Assert.Equal("c3c3o5g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.CaietGame(3, 1, 5);
            game = BubuArcherGame(2);
            // Every target but the good one is clicked, which gives two wrong shots against two
            // hearts.
            foreach (ObjectSequence bad in ArcherTargets(game, false))
                Host.ClickOn(bad.gameObject);
            Assert.Equal("c3c3o5b.mp4", Host.Outcome());
        }
        // ---- BubuJobenGame: say whether the heard word has a "j" in it ----

        static GameObject[] BubuJobenGame(int hearts, Transform bubu)
        {
            ObjectSequence images = Host.Sequence("images", 28, new Vector3(0, 1, 0));
            foreach (GameObject image in images.children)
            {
                // int.Parse relies on the children being named by number. The first 14 become j0
                // to j13 and the rest b14 to b27, so a name contains j exactly when it is meant to
                // be a word with j.
                int i = int.Parse(image.name);
                image.name = (i < 14 ? "j" : "b") + i;
                // Every picture starts with _Fade at 1, and AnswerJ takes _Fade 0 to mean the
                // heard picture is shown.
                image.AddComponent<_2dxFX_NewTeleportation2>()._Fade = 1;
            }
            foreach (string id in new[] { "JOBEN_MOVE", "JOBEN_SCALE" })
                Host.Make<DOTweenAnimation>(id, a =>
                {
                    // Neither tween plays on its own nor is killed when done, so the game can play
                    // both again in every round.
                    a.target = bubu; a.id = id; a.duration = 0.5f; a.autoPlay = false; a.autoKill = false;
                    a.animationType = id == "JOBEN_MOVE" ? DOTweenAnimationType.Move : DOTweenAnimationType.Scale;
                    a.endValueV3 = id == "JOBEN_MOVE" ? new Vector3(-5, -2, 0) : Vector3.one * 2;
                });
            var buttons = new[] { Host.Sprite("yes", new Vector3(-2, -3, 0)), Host.Sprite("no", new Vector3(2, -3, 0)) };
            Host.Make<BubuJobenGame>("BubuJobenGame", g =>
            {
                g.imageSequence = images;
                // Each clip takes its picture's name, so a heard word can be matched with the
                // picture of the same name.
                g.imagesClips = images.children.Select(c => Host.Clip(c.name)).ToArray();
                g.answerButtons = buttons;
                g.relistenButton = Host.Sprite("relisten", new Vector3(6, 3, 0));
                g.bubuHead = Host.Sequence("bubuHead", 3, new Vector3(-6, 3, 0));
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad");
                g.starsFX = Host.Effect(); g.toAsk = 3; g.lifeHud = Host.Lives(hearts);
            });
            return buttons;
        }

        /// <summary>Hears the word, waits for its picture and answers yes (it has a "j") or no, rightly or not.</summary>
        static void AnswerJ(Ear ear, GameObject[] buttons, bool right)
        {
            Assert.True(Player.RunUntil(() => ear.Done, 5));
            string word = ear.heard.Single();
            ear.heard.Clear();
            Assert.True(Player.RunUntil(() => Object.FindObjectsOfType<_2dxFX_NewTeleportation2>().Any(e => e.name == word && e._Fade == 0), 5));
            // Button 0 is yes and button 1 is no; yes is clicked when having a j agrees with
            // right.
            Host.ClickOn(buttons[word.Contains("j") == right ? 0 : 1]);
        }

        [Fact]
        public void BubuJobenGameIsWonByTellingWhichWordsHaveJAndLostByWrongAnswers()
        {
            Host.CaietGame(3, 1, 6);
            Transform bubu = new GameObject("bubu").transform;
            GameObject[] buttons = BubuJobenGame(3, bubu);
            Ear ear = Listen();
            for (int q = 0; q < 3; q++)
            {
                AnswerJ(ear, buttons, true);
                // After each right answer, bubu must be at (-5, -2, 0) with double scale, which
                // are the end values of the two tweens.
                Assert.Equal(new Vector3(-5, -2, 0), bubu.position);
                Assert.Equal(Vector3.one * 2, bubu.localScale);
            }
            Assert.Equal("c3c3o6g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.CaietGame(3, 1, 6);
            // With one heart, a single wrong answer must end the game.
            buttons = BubuJobenGame(1, new GameObject("bubu").transform);
            AnswerJ(Listen(), buttons, false);
            Assert.Equal("c3c3o6b.mp4", Host.Outcome());
        }
        // ---- CrayonsCountGame: pick from the table as many crayons as the box misses, then tick ----

        static CrayonsCountGame CrayonsCountGame(int hearts)
        {
            ObjectSequence[] table = Enumerable.Range(0, 5).Select(i => Host.Clickable("crayon" + i, 4, new Vector3(-6 + 3 * i, -3, 0))).ToArray();
            foreach (ObjectSequence crayon in table)
                foreach (GameObject colour in crayon.children) colour.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            ObjectSequence[] box = Enumerable.Range(0, 5).Select(i => Host.Sequence("slot" + i, 4, new Vector3(-2 + i, 2, 0))).ToArray();
            // All five slots start inactive, and an inactive slot counts as empty.
            foreach (ObjectSequence slot in box) slot.gameObject.SetActive(false);
            return Host.Make<CrayonsCountGame>("CrayonsCountGame", g =>
            {
                g.tableCreyons = table; g.boxCrayons = box;
                g.tick = Host.Sprite("tick", new Vector3(7, 0, 0));
                g.box = new GameObject("box").transform;
                g.minEnabledCrayons = 1; g.maxEnabledCrayons = 4; g.toAsk = 2;
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad"); g.clickFXClip = Host.Clip("click");
                g.starsFX = Host.Effect(); g.lifeHud = Host.Lives(hearts);
            });
        }

        /// <summary>Waits for the table to be laid anew and returns how many slots of the box are empty
        /// (-1 once the game is over).</summary>
        static int EmptySlots(CrayonsCountGame game)
        {
            System.Func<bool> over = () => SceneManager.GetActiveScene().name == "VideoPlayer";
            System.Func<ObjectSequence, float> alpha = c => c.CurrentChild.GetComponent<SpriteRenderer>().color.a;
            // The first wait looks for a crayon fading, and it passes at once on the first round
            // because everything starts transparent. The second wait needs every crayon opaque
            // again. Either wait stops early once the movie scene is active.
            Assert.True(Player.RunUntil(() => over() || game.tableCreyons.Any(c => alpha(c) < 1), 5));
            Assert.True(Player.RunUntil(() => over() || game.tableCreyons.All(c => alpha(c) == 1), 5));
            Player.RunFor(0.1f);
            // -1 marks the end of the game, so the caller's loop stops.
            return over() ? -1 : game.boxCrayons.Count(slot => !slot.gameObject.activeSelf);
        }

        static void PickCrayons(CrayonsCountGame game, int count)
        {
            // The first count crayons of the table are clicked and then the tick submits the
            // answer; with a count of 0 only the tick is clicked.
            foreach (ObjectSequence crayon in game.tableCreyons.Take(count).ToArray()) Host.ClickOn(crayon.gameObject);
            Host.ClickOn(game.tick);
        }

        [Fact]
        public void CrayonsCountGameIsWonByFillingTheBoxAndLostByWrongCounts()
        {
            Host.CaietGame(3, 1, 7);
            CrayonsCountGame game = CrayonsCountGame(3);
            int rounds = 0;
            for (int empty; (empty = EmptySlots(game)) >= 0; rounds++)
            {
                Assert.True(rounds < game.toAsk + 2, "the game did not end");
                PickCrayons(game, empty);
                // After a right answer, every slot of the box must be filled.
                Assert.All(game.boxCrayons, slot => Assert.True(slot.gameObject.activeSelf));
            }
            // Exactly toAsk rounds must have been played before the movie.
            Assert.Equal(game.toAsk, rounds);
            Assert.Equal("c3c3o7g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.CaietGame(3, 1, 7);
            game = CrayonsCountGame(2);
            int missing = EmptySlots(game);
            PickCrayons(game, 0);
            // After an empty answer, this pick is chosen to differ from the count read: two
            // crayons when one slot was missing, otherwise one.
            PickCrayons(game, missing == 1 ? 2 : 1);
            Assert.Equal("c3c3o7b.mp4", Host.Outcome());
        }
        // ---- FoundGLetterInWord: tell by the coloured buttons whether the heard word starts with g ----

        static GameObject[] FoundGLetterGame(int hearts)
        {
            ObjectSequence images = Host.Sequence("images", 4, new Vector3(0, 2, 0));
            // Two of the four words begin with g and two do not.
            string[] words = { "gara", "gol", "fag", "rege" };
            for (int i = 0; i < 4; i++) images.children[i].name = words[i];
            GameObject[] buttons = Enumerable.Range(0, 5).Select(i => Host.Sprite("button" + i, new Vector3(-6 + 3 * i, -3, 0))).ToArray();
            // Each button gets a hidden highlight child, which the test expects to show when the
            // mouse is over the button.
            foreach (GameObject button in buttons) Host.Sprite("highlight", button.transform.position, button.transform).SetActive(false);
            Host.Make<FoundGLetterInWord>("FoundGLetterInWord", g =>
            {
                g.imagesSequence = images;
                g.imageClips = words.Select(w => Host.Clip(w)).ToArray();
                g.colorButtons = buttons;
                g.bubbleSequence = Host.Sequence("bubble", 6, new Vector3(5, 2, 0));
                g.relistenButton = Host.Sprite("relisten", new Vector3(7, 4, 0));
                g.goodFXClip = Host.Clip("good"); g.badFXClip = Host.Clip("bad"); g.enterFXClip = Host.Clip("enter");
                g.starsFX = Host.Effect(); g.toAsk = 2; g.lifeHud = Host.Lives(hearts);
            });
            return buttons;
        }

        /// <summary>Waits for the next word; returns the buttons that answer it rightly (or wrongly), or null once the game is over.</summary>
        static GameObject[] GButtons(Ear ear, GameObject[] buttons, bool right)
        {
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "VideoPlayer" || ear.Done, 5));
            // If the Ear has not finished, the wait stopped because the movie scene is active, and
            // null ends the caller's loop.
            if (!ear.Done) return null;
            bool startsWithG = ear.heard.Single().StartsWith("g");
            ear.heard.Clear();
            // The expression groups as (i > 2) == startsWithG, so buttons 3 and 4 say the word
            // begins with g and buttons 0 to 2 say it does not. For fag with right set to true,
            // that gives buttons 0, 1 and 2.
            return buttons.Where((b, i) => (i > 2 == startsWithG) == right).ToArray();
        }

        [Fact]
        public void FoundGLetterInWordIsWonByTheRightButtonGroupAndLostByTheOther()
        {
            Host.CaietGame(3, 1, 8);
            GameObject[] buttons = FoundGLetterGame(3);
            Ear ear = Listen();
            GameObject[] right;
            for (int rounds = 0; (right = GButtons(ear, buttons, true)) != null; rounds++)
            {
                // At most four rounds are allowed, two more than toAsk.
                Assert.True(rounds < 4, "the game did not end");
                // Any button of the right group counts, so one is picked at random.
                GameObject button = right[Random.Range(0, right.Length)];
                Player.MoveMouseTo(button.transform.position);
                Player.Step();
                // Hovering must show the button's highlight, which is its child 0.
                Assert.True(button.transform.GetChild(0).gameObject.activeSelf);
                Host.ClickOn(button);
            }
            Assert.Equal("c3c3o8g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Host.CaietGame(3, 1, 8);
            buttons = FoundGLetterGame(2);
            // Two buttons of the wrong group are clicked, which is enough to lose with two hearts.
            foreach (GameObject wrong in GButtons(Listen(), buttons, false).Take(2))
                Host.ClickOn(wrong);
            Assert.Equal("c3c3o8b.mp4", Host.Outcome());
        }
    }
}
