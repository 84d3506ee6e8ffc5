// Workbook 4 games G10–G18 played like a child through the mouse, to the outcome movie die queues.
using System.Linq;
using Games;
using MathUtil;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;
using S = Program.Tests.Caiet4Games10To18Scene;

namespace Program.Tests
{
    /// <summary>
    /// Each game below has a scene builder that fills the component's public fields with Host and
    /// Player objects and takes the starting heart count, then a winning test plays every round
    /// through Host.ClickOn and a losing test spends the last heart; both compare Host.Outcome with
    /// S.Won or S.Lost, for example "c4c4o10g.mp4" and "c4c4o10b.mp4" for G10.
    /// </summary>
    public class Caiet4Games10To18Tests
    {
        // G10: a subtraction with crossed-out crayons; the result is typed on the keys, then checked.
        static Games.Game10.ObjectSubstractionCalcGame SubtractionScene(int hearts)
        {
            // Every scene builder calls Host.CaietGame first, with workbook 4, chapter 1 and its
            // game number, before the game component is added.
            Host.CaietGame(4, 1, 10);
            var game = new GameObject("game").AddComponent<Games.Game10.ObjectSubstractionCalcGame>();
            // The winning test loops exactly toAsk rounds, so this count also sets how many right
            // answers it gives.
            game.toAsk = 2;
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            game.line = Player.NewPrefab("line");
            game._blinker = new GameObject("blinker").AddComponent<Blinker>();
            // The three digit displays sit at x -20 to -16, left of the keys (x -7 to 9) and the
            // check button, so a click never lands on them.
            game.firstTerm = S.Digits("first", new Vector3(-20, 5, 0));
            game.secondTerm = S.Digits("second", new Vector3(-18, 5, 0));
            game.resultTerm = S.Digits("result", new Vector3(-16, 5, 0));
            // Nine crayons cover the largest first term of 9 that firstTermRange allows; the
            // winning test counts the active ones against the first term.
            game.firstCrayonsArray = S.Row("crayon", 9, 3, -4);
            game.resultCrayonsArray = S.Row("left", 9, 3, -6);
            game.checkButton = Host.Sprite("check", new Vector3(4, -2, 0));
            game.keyboard = new GameObject("keyboard").AddComponent<MathKeyboard>();
            // Only keys 1 to 9 exist, and key n sits at x = -9 + 2n, so key 1 is at -7 and key 9
            // at 9; numberKeys[n - 1] is the key for n.
            game.keyboard.numberKeys = Enumerable.Range(1, 9).Select(n => Host.Sprite(n.ToString(), new Vector3(-9 + 2 * n, 0, 0))).ToArray();
            game.simpleCalc = new GameObject("calc").AddComponent<SimpleCalcGenerator>();
            // With subtraction only and these ranges, every result is kept between 1 and 9, so
            // numberKeys[result - 1] is always a valid key; a result of 0 would index -1.
            game.simpleCalc.useAddition = false;
            game.simpleCalc.useSubstraction = true;
            game.simpleCalc.firstTermRange = new NumberRange(2, 9);
            game.simpleCalc.secondTermRange = new NumberRange(1, 8);
            game.simpleCalc.resultRange = new NumberRange(1, 9);
            game.lifeHUD = Host.Lives(hearts);
            // The scene is stepped once before it is returned, so the tests start from a game that
            // has run at least one step.
            Player.Step();
            return game;
        }

        [Fact]
        public void G10SubtractionIsTypedOnTheKeysAndChecked()
        {
            var game = SubtractionScene(3);
            for (int round = 0; round < game.toAsk; round++)
            {
                // Each round is played only once the game's canClick field reads true.
                Host.Until(() => Host.Get<bool>(game, "canClick"));
                // The private _calc field holds the current question; its first term and result
                // drive both the assertion and the key to press.
                SimpleCalc calc = Host.Get<SimpleCalc>(game, "_calc");
                Assert.Equal(calc.FirstTerm, game.firstCrayonsArray.Count(c => c.gameObject.activeSelf));
                // For 7 - 3 the result is 4, so numberKeys[3], the key named "4", is clicked
                // before check.
                Host.ClickOn(game.keyboard.numberKeys[calc.getResult() - 1]);
                Host.ClickOn(game.checkButton);
            }
            Assert.Equal(S.Won(10), Host.Outcome());
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void G10CheckingWithNothingTypedCostsALifeUntilTheGameIsLost()
        {
            var game = SubtractionScene(2);
            // With two hearts and nothing typed, the first check is expected to leave one life and
            // the second to end the game lost.
            Host.ClickOn(game.checkButton);
            Assert.Equal(1, game.lifeHUD._currentLifes);
            Host.ClickOn(game.checkButton);
            Assert.Equal(S.Lost(10), Host.Outcome());
        }

        // G11: the syllable clouds are swapped two by two into the order of the balloon's word.
        static Games.Game11.BalloonWordGame BalloonScene(int hearts)
        {
            Host.CaietGame(4, 1, 11);
            // Three words of three syllables each: every cloud gets one sequence per word, each
            // with one state per syllable.
            const int words = 3, syllables = 3;
            var game = new GameObject("game").AddComponent<Games.Game11.BalloonWordGame>();
            game.toAsk = 2;
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.Clips = Host.Clips("word", words);
            game.starsFX = Host.Effect();
            game.ballonPrefab = Player.NewPrefab("balloon");
            // The balloon prefab carries a one-state look sequence and a words sequence with one
            // state per word, built under the prefab's transform.
            Host.Sequence("look", 1, Vector3.zero, game.ballonPrefab.transform);
            Host.Sequence("words", words, Vector3.zero, game.ballonPrefab.transform);
            game.clouds = new ObjectSequence[syllables];
            for (int i = 0; i < syllables; i++)
            {
                var pos = new Vector3(-8 + 3 * i, -3.75f, 0);
                var cloud = new GameObject("cloud" + i);
                cloud.transform.position = pos;
                // The highlight is each cloud's first child and starts hidden; the winning test
                // checks it turns on after the first click of a swap.
                Host.Sprite("highlight", pos, cloud.transform).SetActive(false);
                // Only the word sequences become the cloud's states, so the highlight stays
                // outside the ObjectSequence children.
                GameObject[] states = Enumerable.Range(0, words).Select(w => Host.Sequence("word" + w, syllables, pos, cloud.transform).gameObject).ToArray();
                game.clouds[i] = cloud.AddComponent<ObjectSequence>();
                game.clouds[i].children = states;
                cloud.AddComponent<BoxCollider2D>();
            }
            game.checkButton = Host.Sprite("check", new Vector3(4, 2, 0));
            game.relistenButton = Host.Sprite("relisten", new Vector3(6, 2, 0));
            game.lifeHUD = Host.Lives(hearts);
            Player.Step();
            return game;
        }

        /// <summary>
        /// The cloud's current child is the sequence of the current word, and that sequence's
        /// current index is the syllable the cloud shows.
        /// </summary>
        static int Syllable(ObjectSequence cloud) { return (int)cloud.CurrentChild.GetComponent<ObjectSequence>().CurrentChildIndex; }

        [Fact]
        public void G11CloudsSwappedIntoTheWordsOrderAreChecked()
        {
            var game = BalloonScene(3);
            for (int round = 0; round < game.toAsk; round++)
            {
                Host.Until(() => Host.Get<bool>(game, "canClick"));
                // A selection sort by hand: for each slot from left to right the cloud holding the
                // wanted syllable is swapped into it, so slots already passed stay in place.
                for (int place = 0; place < game.clouds.Length; place++)
                {
                    // Slots are read from the clouds' x order, since swapping moves clouds and
                    // leaves game.clouds in its first order.
                    ObjectSequence there = game.clouds.OrderBy(c => c.transform.localPosition.x).ElementAt(place);
                    // If slot 0 holds syllable 2 and syllable 0 is in slot 1, clicking those two
                    // clouds is expected to exchange them, leaving syllable 0 in slot 0.
                    ObjectSequence wanted = game.clouds.First(c => Syllable(c) == place);
                    if (there == wanted) continue;
                    Host.ClickOn(there.gameObject);
                    Assert.True(there.transform.GetChild(0).gameObject.activeSelf);
                    Host.ClickOn(wanted.gameObject);
                    // The next swap waits for canClick again, as the game is expected to block
                    // clicks while clouds move.
                    Host.Until(() => Host.Get<bool>(game, "canClick"));
                }
                Host.ClickOn(game.checkButton);
            }
            Assert.Equal(S.Won(11), Host.Outcome());
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void G11CheckingTheShuffledCloudsAtTheLastLifeLoses()
        {
            var game = BalloonScene(1);
            // With one heart, checking the starting order at once is expected to lose, as the test
            // counts on the clouds starting out of order.
            Host.ClickOn(game.checkButton);
            Assert.Equal(S.Lost(11), Host.Outcome());
        }

        // G12: table glasses are put on the right pan (and taken back) until the balance shows what is asked.
        static Games.Game12.BalanceGlassCountGame BalanceScene(int hearts)
        {
            Host.CaietGame(4, 1, 12);
            var game = new GameObject("game").AddComponent<Games.Game12.BalanceGlassCountGame>();
            game.toAsk = 3;
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            game.balance = new GameObject("balance").AddComponent<Games.Game12.Balance>();
            game.balance.balanceRb = game.balance.gameObject.AddComponent<Rigidbody2D>();
            // Six glasses per pan; the left ones sit far off at x -20 to -15, and the right pan
            // glasses lie above the table glasses at the same x values.
            game.balance.leftGlasses = Enumerable.Range(0, 6).Select(i => Host.Sprite("left" + i, new Vector3(-20 + i, 5, 0))).ToArray();
            game.balance.rightGlasses = Enumerable.Range(0, 6).Select(i => Host.Sprite("pan" + i, new Vector3(-6 + 2 * i, 2, 0))).ToArray();
            // All pan glasses start hidden, so which of them show comes from the game alone.
            foreach (GameObject g in game.balance.leftGlasses.Concat(game.balance.rightGlasses)) g.SetActive(false);
            game.glasses = Enumerable.Range(0, 6).Select(i => Host.Sprite("glass" + i, new Vector3(-6 + 2 * i, -2, 0))).ToArray();
            game.checkButton = Host.Sprite("check", new Vector3(6, -4, 0));
            game.lifeHUD = Host.Lives(hearts);
            Player.Step();
            return game;
        }

        static void PutOnPan(Games.Game12.BalanceGlassCountGame game, int count)
        {
            // Each click takes the first table glass still shown, so count must not exceed the
            // visible table glasses or First throws.
            for (int i = 0; i < count; i++) Host.ClickOn(game.glasses.First(g => g.activeSelf));
            Player.RunFrames(2); // the balance weighs, then the game shows or hides check
        }

        [Fact]
        public void G12GlassesOnThePanTipTheBalanceAsAsked()
        {
            var game = BalanceScene(3);
            for (int round = 0; round < game.toAsk; round++)
            {
                Host.Until(() => Host.Get<bool>(game, "canClick"));
                Assert.False(game.checkButton.activeSelf);
                int left = game.balance.leftGlasses.Count(g => g.activeSelf);
                // The right pan must be lighter, heavier or equal: one glass when the answer is
                // ANGLE_LEFT, left + 1 for ANGLE_RIGHT, else left; with 3 on the left that gives
                // 1, 4 or 3.
                int need = game.questionType == Games.Game12.QuestionType.ANGLE_LEFT ? 1
                    : game.questionType == Games.Game12.QuestionType.ANGLE_RIGHT ? left + 1 : left;
                // When fewer than six glasses are needed, a glass is first put on the pan and
                // clicked back off, and all six table glasses must show again before the real
                // count is placed.
                if (need < 6)
                {
                    PutOnPan(game, 1);
                    Host.ClickOn(game.balance.rightGlasses.First(g => g.activeSelf));
                    Assert.Equal(6, game.glasses.Count(g => g.activeSelf));
                }
                PutOnPan(game, need);
                // Each glass counts as one unit of rightMass, so the mass on the right pan equals
                // the number of glasses placed.
                Assert.Equal(need, game.balance.rightMass);
                // The check button is expected to show only once glasses are on the pan, so it is
                // asserted hidden at each round's start and shown here.
                Assert.True(game.checkButton.activeSelf);
                Host.ClickOn(game.checkButton);
            }
            Assert.Equal(S.Won(12), Host.Outcome());
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void G12CheckingABalanceThatDoesNotShowTheAnswerAtTheLastLifeLoses()
        {
            var game = BalanceScene(1);
            // A count meant to miss the answer: six glasses when the left side should go down,
            // otherwise a single glass.
            PutOnPan(game, game.questionType == Games.Game12.QuestionType.ANGLE_LEFT ? 6 : 1);
            Host.ClickOn(game.checkButton);
            Assert.Equal(S.Lost(12), Host.Outcome());
        }

        // G13: an addition or a subtraction of fruits; the child picks the result among three answers.
        static Games.Game13.FruitCalcGame FruitScene(int hearts)
        {
            Host.CaietGame(4, 1, 13);
            var game = new GameObject("game").AddComponent<Games.Game13.FruitCalcGame>();
            game.toAsk = 3;
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            game.blinker = new GameObject("blinker").AddComponent<Blinker>();
            // Both calcs share the same plus and minus sprites, placed out of the click area.
            GameObject[] operators = { Host.Sprite("plus", new Vector3(-20, 6, 0)), Host.Sprite("minus", new Vector3(-19, 6, 0)) };
            var add = new GameObject("addition").AddComponent<Games.Game13.AdditionCalc>();
            add.leftTermFruits = S.Row("leftFruit", 9, 3, -5);
            add.rightTermFruits = S.Row("rightFruit", 9, 3, -6);
            add.resultFruits = S.Row("sumFruit", 9, 3, -7);
            add.plus = Host.Sprite("plusSign", new Vector3(-18, 6, 0));
            var sub = new GameObject("subtraction").AddComponent<Games.Game13.SubstractionCalc>();
            sub.fruits = S.Row("fruit", 9, 3, -8);
            // Every fruit kind of the subtraction row gets a child named "cross", so each
            // crossed-out fruit has something to show.
            foreach (ObjectSequence fruit in sub.fruits)
                foreach (GameObject kind in fruit.children) new GameObject("cross").transform.SetParent(kind.transform, false);
            sub.resultFruits = S.Row("restFruit", 9, 3, -9);
            foreach (Games.Game13.FruitCalc calc in new Games.Game13.FruitCalc[] { add, sub })
            {
                // Each term display is a one-element row whose sequence has ten states, one per
                // digit 0 to 9.
                calc.firstTerm = S.Row(calc.name + "First", 1, 10, 7)[0];
                calc.secondTerm = S.Row(calc.name + "Second", 1, 10, 8)[0];
                calc.resultTerm = S.Row(calc.name + "Result", 1, 10, 9)[0];
                calc.operators = operators;
                calc.calcGenerator = calc.gameObject.AddComponent<SimpleCalcGenerator>();
                // Both generators keep results between 1 and 9, which fits the nine-fruit result
                // rows and the ten-state answer buttons.
                calc.calcGenerator.resultRange = new NumberRange(1, 9);
            }
            // Addition terms are kept between 1 and 4, so each term fits its nine-fruit row.
            add.calcGenerator.firstTermRange = add.calcGenerator.secondTermRange = new NumberRange(1, 4);
            sub.calcGenerator.useAddition = false;
            sub.calcGenerator.useSubstraction = true;
            sub.calcGenerator.firstTermRange = new NumberRange(2, 9);
            sub.calcGenerator.secondTermRange = new NumberRange(1, 8);
            game.fruitCalcs = new Games.Game13.FruitCalc[] { add, sub };
            game.AnswerButtons = new ObjectSequence[3];
            for (int i = 0; i < 3; i++)
            {
                // Three answer buttons with ten states each; the state index is the number the
                // button shows.
                game.AnswerButtons[i] = Host.Clickable("answer" + i, 10, new Vector3(-4 + 4 * i, -2, 0));
                // Every answer button gets an ObjectResetter, as the gofers of G16 do.
                game.AnswerButtons[i].gameObject.AddComponent<SelbeRio.GameUtil.ObjectResetter>();
            }
            game.lifeHUD = Host.Lives(hearts);
            Player.Step();
            return game;
        }

        /// <summary>
        /// The result is read through the private currentCalc field, the calc the game picked for
        /// this question.
        /// </summary>
        static int FruitResult(Games.Game13.FruitCalcGame game) { return Host.Get<Games.Game13.FruitCalc>(game, "currentCalc").calc.getResult(); }

        [Fact]
        public void G13TheRightResultAmongThreeAnswersIsChosen()
        {
            var game = FruitScene(3);
            for (int round = 0; round < game.toAsk; round++)
            {
                Host.Until(() => Host.Get<bool>(game, "canClick"));
                // At each round's start every answer button must be back at y -2, where the
                // builder put it.
                Assert.All(game.AnswerButtons, b => Assert.Equal(-2f, b.transform.position.y));
                // Single asserts that exactly one button shows the result; for a result of 5 the
                // button in state 5 is clicked.
                Host.ClickOn(game.AnswerButtons.Single(b => b.CurrentChildIndex == FruitResult(game)).gameObject);
            }
            Assert.Equal(S.Won(13), Host.Outcome());
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void G13AWrongAnswerAtTheLastLifeLoses()
        {
            var game = FruitScene(1);
            // Any button whose state differs from the result is a wrong answer; with one heart it
            // is expected to lose.
            Host.ClickOn(game.AnswerButtons.First(b => b.CurrentChildIndex != FruitResult(game)).gameObject);
            Assert.Equal(S.Lost(13), Host.Outcome());
        }

        // G14: as many scoops on the cornet as the pictured object's number, then check.
        static Games.Game14.MouseIcecreamGame IcecreamScene(int hearts)
        {
            Host.CaietGame(4, 1, 14);
            var game = new GameObject("game").AddComponent<Games.Game14.MouseIcecreamGame>();
            game.toAsk = 3;
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            // Each name is the asked number, an underscore, then the clip name: "3_sun" asks for
            // three scoops while the clip "sun" plays.
            string[] things = { "1_ball", "2_car", "3_sun", "4_dog" };
            game.Clips = things.Select(t => Host.Clip(t.Split('_')[1])).ToArray();
            GameObject objects = Player.NewPrefab("objects");
            foreach (string t in things) new GameObject(t).transform.SetParent(objects.transform, false);
            game.objectsPrefab = objects.AddComponent<ObjectSequence>();
            var globe = new GameObject("globe");
            // Globe child i holds i scoops, each a four-state sequence stacked 1.2 apart from y
            // -1.5 with a collider, so the globe's current index is the number of scoops on the
            // cornet, from 0 to 4.
            for (int i = 0; i <= 4; i++)
            {
                var stack = new GameObject(i.ToString());
                stack.transform.SetParent(globe.transform, false);
                for (int j = 0; j < i; j++)
                    Host.Sequence("scoop" + j, 4, new Vector3(0, -1.5f + 1.2f * j, 0), stack.transform).gameObject.AddComponent<PolygonCollider2D>();
            }
            game.globe = globe.AddComponent<ObjectSequence>();
            game.cornet = Host.Sprite("cornet", new Vector3(0, -3, 0));
            game.checkButton = Host.Sprite("check", new Vector3(5, -3, 0));
            game.relistenButton = Host.Sprite("relisten", new Vector3(7, -3, 0));
            game.mouseMouth = Host.Sequence("mouth", 3, new Vector3(-20, 8, 0));
            game.lifeHUD = Host.Lives(hearts);
            Player.Step();
            return game;
        }

        static int Asked(Games.Game14.MouseIcecreamGame game)
        {
            // The asked number is parsed from the current object's name, so "2_car" gives 2.
            return int.Parse(Host.Get<ObjectSequence>(game, "currentObject").CurrentChild.name.Split('_')[0]);
        }

        static void Scoops(Games.Game14.MouseIcecreamGame game, int count)
        {
            // Each click on the cornet is expected to add one scoop.
            for (int i = 0; i < count; i++) Host.ClickOn(game.cornet);
        }

        [Fact]
        public void G14AsManyScoopsAsThePicturesNumberAreChecked()
        {
            var game = IcecreamScene(3);
            for (int round = 0; round < game.toAsk; round++)
            {
                Host.Until(() => Host.Get<bool>(game, "canClick"));
                // A round starts with an empty cornet, globe state 0.
                Assert.Equal(0u, game.globe.CurrentChildIndex);
                int asked = Asked(game);
                Scoops(game, asked);
                // Below four, one scoop too many is added and then the first scoop of the shown
                // stack is clicked to take one back; at four the globe has no higher state.
                if (asked < 4)
                {
                    Scoops(game, 1);
                    Host.ClickOn(game.globe.CurrentChild.transform.GetChild(0).gameObject);
                }
                // After any extra scoop is taken back, the globe must show exactly the asked
                // count.
                Assert.Equal((uint)asked, game.globe.CurrentChildIndex);
                Host.ClickOn(game.checkButton);
            }
            Assert.Equal(S.Won(14), Host.Outcome());
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void G14AWrongNumberOfScoopsAtTheLastLifeLoses()
        {
            var game = IcecreamScene(1);
            // Two scoops when one is asked, otherwise one, so the count always differs from the
            // asked number.
            Scoops(game, Asked(game) == 1 ? 2 : 1);
            Host.ClickOn(game.checkButton);
            Assert.Equal(S.Lost(14), Host.Outcome());
        }

        // G15: the paper hiding the spoken letter is clicked, one letter after another.
        static Games.Game15.LetterPaperGame PaperScene(int hearts)
        {
            Host.CaietGame(4, 1, 15);
            // The letter clips are the glyphs in lower case, "a", "b" and "ce", which
            // PaperOfSpokenLetter compares against.
            string[] glyphs = { "A", "B", "Ce" };
            var game = new GameObject("game").AddComponent<Games.Game15.LetterPaperGame>();
            // One round per glyph, so every letter is spoken once in the winning test.
            game.toAsk = glyphs.Length;
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            game.LetterClips = glyphs.Select(g => Host.Clip(g.ToLower())).ToArray();
            game.papers = Enumerable.Range(0, glyphs.Length).Select(i => Host.Sprite("paper" + i, new Vector3(-4 + 4 * i, 0, 0))).ToArray();
            // One sprite per paper, compared by reference after a paper is found.
            game.paperSprites = glyphs.Select(g => new Sprite()).ToArray();
            game.letters = new ObjectSequence[glyphs.Length];
            for (int i = 0; i < glyphs.Length; i++)
            {
                var letter = new GameObject("letter" + i);
                // Every letter sequence has all three glyphs as states; which one shows under each
                // paper is left to the game.
                foreach (string g in glyphs) new GameObject(g).transform.SetParent(letter.transform, false);
                game.letters[i] = letter.AddComponent<ObjectSequence>();
            }
            game.mouseMouth = Host.Sequence("mouth", 3, new Vector3(-20, 8, 0));
            game.relistenButton = Host.Sprite("relisten", new Vector3(6, -3, 0));
            game.lifeHUD = Host.Lives(hearts);
            Player.Step();
            return game;
        }

        static GameObject PaperOfSpokenLetter(Games.Game15.LetterPaperGame game, bool right)
        {
            // The spoken letter is the Name of the clip held in the private playingClip field.
            string spoken = Host.Get<SelbeRio.Sound.SoundClip>(game, "playingClip").Name;
            // Papers and letters are paired by index; with right true and "ce" spoken, a letter
            // showing "Ce" at index 2 gives papers[2], and with right false the first letter not
            // matching is used. No match makes FindIndex return -1 and the indexing throw.
            return game.papers[System.Array.FindIndex(game.letters, l => (l.CurrentChild.name.ToLower() == spoken) == right)];
        }

        [Fact]
        public void G15EachSpokenLettersPaperIsFound()
        {
            var game = PaperScene(3);
            for (int round = 0; round < game.toAsk; round++)
            {
                GameObject paper = PaperOfSpokenLetter(game, true);
                Host.ClickOn(paper);
                // A found paper is expected to show the paperSprites entry of its own index.
                Assert.Same(game.paperSprites[System.Array.IndexOf(game.papers, paper)], paper.GetComponent<SpriteRenderer>().sprite);
            }
            // Every round must have counted as a good answer, as read from the private
            // goodAnswerCount field.
            Assert.Equal(game.toAsk, Host.Get<int>(game, "goodAnswerCount"));
            Assert.Equal(S.Won(15), Host.Outcome());
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void G15AWrongPaperAtTheLastLifeLoses()
        {
            var game = PaperScene(1);
            Host.ClickOn(PaperOfSpokenLetter(game, false));
            Assert.Equal(S.Lost(15), Host.Outcome());
        }

        // G16: the two gophers holding the neighbours of the centre number are pressed.
        static Games.Game16.BeeGoferNeighborNumberGame GoferScene(int hearts)
        {
            Host.CaietGame(4, 1, 16);
            var game = new GameObject("game").AddComponent<Games.Game16.BeeGoferNeighborNumberGame>();
            game.toAsk = 2;
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            // Two plain transforms are enough for the before and after neighbour places.
            game.neighborPositions = new[] { new GameObject("before").transform, new GameObject("after").transform };
            game.gofers = new ObjectSequence[6];
            for (int i = 0; i < 6; i++)
            {
                var pos = new Vector3(-6 + 2.5f * i, 0, 0);
                var gofer = new GameObject("gofer" + i);
                gofer.transform.position = pos;
                // The three state sprites become the gofer's ObjectSequence children, while its
                // ten-state number sequence stays outside them.
                GameObject[] states = Enumerable.Range(0, 3).Select(k => Host.Sprite("state" + k, pos, gofer.transform)).ToArray();
                Host.Sequence("number", 10, pos, gofer.transform);
                game.gofers[i] = gofer.AddComponent<ObjectSequence>();
                game.gofers[i].children = states;
                gofer.AddComponent<BoxCollider2D>();
                gofer.AddComponent<SelbeRio.GameUtil.ObjectResetter>();
            }
            game.lifeHUD = Host.Lives(hearts);
            Player.Step();
            return game;
        }

        /// <summary>
        /// GetComponentsInChildren lists the gofer's own sequence first and its number sequence
        /// second, so index 1 gives the number shown.
        /// </summary>
        static int Number(ObjectSequence gofer) { return (int)gofer.GetComponentsInChildren<ObjectSequence>()[1].CurrentChildIndex; }

        static bool IsNeighbour(Games.Game16.BeeGoferNeighborNumberGame game, ObjectSequence gofer)
        {
            // Gofer 0 holds the centre number; with 5 in the centre only gofers showing 4 or 6
            // count.
            return System.Math.Abs(Number(gofer) - Number(game.gofers[0])) == 1;
        }

        [Fact]
        public void G16TheCentresTwoNeighboursArePressed()
        {
            var game = GoferScene(3);
            for (int round = 0; round < game.toAsk; round++)
            {
                Host.Until(() => Host.Get<bool>(game, "canClick"));
                // Among gofers 1 to 5 exactly two must hold the neighbours, and every one of them
                // must start in state 1.
                ObjectSequence[] neighbours = game.gofers.Skip(1).Where(g => IsNeighbour(game, g)).ToArray();
                Assert.Equal(2, neighbours.Length);
                Assert.All(game.gofers.Skip(1), g => Assert.Equal(1u, g.CurrentChildIndex));
                foreach (ObjectSequence g in neighbours) Host.ClickOn(g.gameObject);
                // A pressed neighbour is expected to move to state 2.
                Assert.All(neighbours, g => Assert.Equal(2u, g.CurrentChildIndex));
            }
            Assert.Equal(S.Won(16), Host.Outcome());
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void G16PressingAnotherNumberAtTheLastLifeLoses()
        {
            var game = GoferScene(1);
            // The first of gofers 1 to 5 that is not a neighbour is pressed; with one heart the
            // game is expected to be lost.
            Host.ClickOn(game.gofers.Skip(1).First(g => !IsNeighbour(game, g)).gameObject);
            Assert.Equal(S.Lost(16), Host.Outcome());
        }

        // G17: the flower carrying the spoken shape is pressed and the bee flies to it.
        static Games.Game17.FlowerBeeShapeGame FlowerScene(int hearts)
        {
            Host.CaietGame(4, 1, 17);
            // Each shape name is both a clip name and the name of a sprite on every flower.
            string[] shapes = { "cerc", "patrat", "triunghi" };
            var game = new GameObject("game").AddComponent<Games.Game17.FlowerBeeShapeGame>();
            game.toAsk = shapes.Length;
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.Clips = shapes.Select(n => Host.Clip(n)).ToArray();
            game.Flowers = new GameObject[shapes.Length];
            for (int i = 0; i < shapes.Length; i++)
            {
                var pos = new Vector3(-5 + 5 * i, 0, 0);
                game.Flowers[i] = new GameObject("flower" + i);
                // The three-state look sequence is the part a child clicks; the shape sequence two
                // units above holds one sprite per shape.
                Host.Sequence("look", 3, pos, game.Flowers[i].transform);
                var shape = new GameObject("shape");
                shape.transform.SetParent(game.Flowers[i].transform, false);
                foreach (string n in shapes) Host.Sprite(n, pos + new Vector3(0, 2, 0), shape.transform);
                shape.AddComponent<ObjectSequence>();
            }
            game.Bee = Host.Sprite("bee", new Vector3(0, 4, 0));
            game.relisteButton = Host.Sprite("relisten", new Vector3(6, -3, 0));
            game.distance = 5;
            game.time = 1;
            game.lifeHUD = Host.Lives(hearts);
            Player.Step();
            return game;
        }

        static GameObject FlowerLook(Games.Game17.FlowerBeeShapeGame game, bool right)
        {
            // The spoken shape is read from the private currentSongName field.
            string spoken = Host.Get<string>(game, "currentSongName");
            // The flower has no ObjectSequence itself, so index 0 is its look sequence and index 1
            // its shape sequence; right false picks the first flower whose shape is not the spoken
            // one.
            GameObject flower = game.Flowers.First(f => (f.GetComponentsInChildren<ObjectSequence>()[1].CurrentChild.name == spoken) == right);
            return flower.GetComponentsInChildren<ObjectSequence>()[0].CurrentChild;
        }

        [Fact]
        public void G17TheBeeFliesToEachSpokenShapesFlower()
        {
            var game = FlowerScene(3);
            for (int round = 0; round < game.toAsk; round++)
            {
                Host.Until(() => Host.Get<bool>(game, "canClick"));
                GameObject look = FlowerLook(game, true);
                Host.ClickOn(look);
                // The bee is expected to end two units above the clicked look, where the flower's
                // shapes stand.
                Host.Until(() => game.Bee.transform.position == look.transform.position + new Vector3(0, 2, 0));
            }
            Assert.Equal(S.Won(17), Host.Outcome());
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void G17AnotherFlowerAtTheLastLifeLoses()
        {
            var game = FlowerScene(1);
            Host.ClickOn(FlowerLook(game, false));
            Assert.Equal(S.Lost(17), Host.Outcome());
        }

        // G18: the character is led cell by cell along the way by the spoken directions, level after level.
        static Games.Game18.GridWay WayLevel(string name, params (int row, int col, Games.Game18.ArrowType arrow)[] way)
        {
            var level = new GameObject(name).AddComponent<Games.Game18.GridWay>();
            // A grid of two rows by three columns, indexed as grid[row][col].
            level.grid = new Games.Game18.GridWayCellArray[2];
            for (int r = 0; r < 2; r++)
            {
                level.grid[r] = new Games.Game18.GridWayCellArray(3);
                for (int c = 0; c < 3; c++)
                {
                    var cell = new GameObject("cell" + r + c);
                    cell.transform.SetParent(level.transform, false);
                    // Cells are 2.5 apart; row 0 is at y 1.5 and row 1 at y -1, column 0 at x -3.
                    cell.transform.position = new Vector3(-3 + 2.5f * c, 1.5f - 2.5f * r, 0);
                    // Each cell has a plain and a visited sprite; the winning test expects a
                    // walked cell to reach state 1.
                    Host.Sprite("plain", cell.transform.position, cell.transform);
                    Host.Sprite("visited", cell.transform.position, cell.transform);
                    cell.AddComponent<BoxCollider2D>();
                    level.grid[r].elements[c] = cell.AddComponent<Games.Game18.WayCell>();
                }
            }
            // wayCells keeps the order of the given tuples, so the first tuple is where the walk
            // starts.
            level.wayCells = way.Select(w => level.grid[w.row][w.col]).ToList();
            foreach (var w in way)
            {
                // Only the listed cells are marked as way cells and given an arrow.
                level.grid[w.row][w.col].isWayCell = true;
                level.grid[w.row][w.col].cellArrowType = w.arrow;
            }
            return level;
        }

        static Games.Game18.SeasonsGame SeasonsScene(int hearts)
        {
            Host.CaietGame(4, 1, 18);
            var game = new GameObject("game").AddComponent<Games.Game18.SeasonsGame>();
            game.toAsk = 2;
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            // Four direction clips, matching the four arrow states of the arrow, arrow prefab and
            // character sequences.
            game.Clips = new[] { Host.Clip("sus"), Host.Clip("jos"), Host.Clip("stanga"), Host.Clip("dreapta") };
            game.starsFX = Host.Effect();
            game.arrowPrefab = Host.Sequence("arrowPrefab", 4, Vector3.zero, Player.NewPrefab("prefabs").transform);
            game.arrow = Host.Sequence("arrow", 4, new Vector3(-20, 8, 0));
            game.character = Host.Sequence("character", 4, new Vector3(-20, 6, 0));
            game.seasonSequence = Host.Sequence("seasons", 4, new Vector3(-20, 4, 0));
            game.relistenButton = Host.Sprite("relisten", new Vector3(6, -4, 0));
            var up = Games.Game18.ArrowType.UP;
            var right = Games.Game18.ArrowType.RIGHT;
            var down = Games.Game18.ArrowType.DOWN;
            // Level 0 goes up from the lower left then right along the top row; level 1 goes
            // right, down, then right to the lower right.
            game.gridWayLevels = new[] {
                WayLevel("level0", (1, 0, right), (0, 0, up), (0, 1, right), (0, 2, right)),
                WayLevel("level1", (0, 0, right), (0, 1, right), (1, 1, down), (1, 2, right)) };
            // Only the first level starts active; the test waits for each level in turn to be
            // shown.
            game.gridWayLevels[1].gameObject.SetActive(false);
            game.lifeHUD = Host.Lives(hearts);
            Player.Step();
            return game;
        }

        [Fact]
        public void G18EachLevelsWayIsWalkedToTheExit()
        {
            var game = SeasonsScene(3);
            game.toAsk = 3; // the first level's way is walked again
            foreach (Games.Game18.GridWay level in game.gridWayLevels.Append(game.gridWayLevels[0]))
            {
                // Each level is played only once it is active and canClick reads true.
                Host.Until(() => Host.Get<bool>(game, "canClick") && level.gameObject.activeSelf);
                // Starting from k = 1 skips the start cell; each further cell's arrow is the
                // direction from the cell before it.
                for (int k = 1; k < level.wayCells.Count; k++)
                {
                    Assert.Equal(level.wayCells[k].cellArrowType, game.currentAskedArrowType);
                    // The arrow sequence's state index must equal the asked ArrowType cast to
                    // uint.
                    Assert.Equal((uint)level.wayCells[k].cellArrowType, game.arrow.CurrentChildIndex);
                    Host.ClickOn(level.wayCells[k].gameObject);
                    Assert.Equal(1u, level.wayCells[k].CurrentChildIndex);
                }
                // A level is done once the character reaches the position of its last way cell.
                Host.Until(() => game.character.transform.position == level.wayCells.Last().transform.position);
            }
            Assert.Equal(S.Won(18), Host.Outcome());
            Assert.Empty(Player.Exceptions);
        }

        [Fact]
        public void G18ACellOffTheWayAtTheLastLifeLoses()
        {
            var game = SeasonsScene(1);
            // Cell (1, 2) lies off level 0's way, which uses (1, 0), (0, 0), (0, 1) and (0, 2), so
            // with one heart clicking it is expected to lose.
            Host.ClickOn(game.gridWayLevels[0].grid[1][2].gameObject);
            Assert.Equal(S.Lost(18), Host.Outcome());
        }
    }
}
