// Workbook 4 games G1–G9 played like a child, through the mouse, to die's outcome movie.
using System.Linq;
using Games.Game1;
using Games.Game2;
using Games.Game3;
using Games.Game4;
using Games.Game5;
using Games.Game6;
using Games.Game7;
using Games.Game8;
using Games.Game9;
using MathUtil;
using DG.Tweening;
using SelbeRio.GameUtil;
using MemoryCard = Games.Game3.ClickableShape;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;
using static Program.Tests.Caiet4Games1To9Scene;

namespace Program.Tests
{
    /// <summary>
    /// Every test follows the same plan. A setup helper builds one game's scene and hands it the
    /// given number of hearts. The test then plays with Click and Player.RunFor and reads the movie
    /// Outcome reports. Each test wins with 3 hearts first, then rebuilds the game with 2 hearts
    /// and expects two different wrong answers to reach the losing movie.
    /// </summary>
    public class Caiet4Games1To9Tests
    {
        // G1: count the marks on the dinosaur and click the button with that number.
        static GameObject[] DinoMark(int hearts)
        {
            // The last argument follows the game number: each setup in this class passes 4, 1 and
            // then 1 to 9 for G1 to G9.
            Host.CaietGame(4, 1, 1);
            DinoMarkGame game = Host.Controller<DinoMarkGame>();
            // Two questions must be answered, which matches the two passes of the test loop.
            game.toAsk = 2;
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            // Ten spots in two rows of five, at heights 3 and 1. The test expects 8 to 10 marks,
            // so every mark has a spot.
            game.markPositions = Spots(5, 3).Concat(Spots(5, 1)).ToArray();
            game.markPrefab = Host.PrefabSequence("mark", 3);
            game.dino = Host.Sequence("dino", 3, new Vector3(6, 0, 0));
            // Button index plus 8 is the count it stands for, so a count n is answered with
            // buttons[n - 8].
            game.buttons = Row(-3, "b8", "b9", "b10");
            game.lifeHUD = Host.Lives(hearts);
            // A short run lets the game lay out its first question before the caller reads the
            // scene.
            Player.RunFor(0.1f);
            return game.buttons;
        }

        static int Marks()
        {
            // Only instantiated marks carry Unity's "(Clone)" suffix, so the prefab named "mark"
            // itself is not counted.
            return Object.FindObjectsOfType<ObjectSequence>().Count(s => s.name == "mark(Clone)");
        }

        [Fact]
        public void DinoMarkIsWonByCountingTheMarksAndLostOnWrongCounts()
        {
            GameObject[] buttons = DinoMark(3);
            for (int q = 0; q < 2; q++)
            {
                // The marks are recounted for each question, because the second question lays out
                // a new set.
                int marks = Marks();
                Assert.InRange(marks, 8, 10);
                // For example, 9 marks gives buttons[1], the "b9" button.
                Click(buttons[marks - 8]);
                // This wait leaves time for the next question's marks to appear before the loop
                // counts again.
                Player.RunFor(1.5f);
            }
            Assert.Equal("c4c4o1g.mp4", Outcome());

            buttons = DinoMark(2);
            // Both remaining buttons are wrong. Marks() is re-evaluated for each element but gives
            // the same count every time.
            GameObject[] wrong = buttons.Where((b, i) => i != Marks() - 8).ToArray();
            Click(wrong[0]);
            Click(wrong[0]); // the same wrong answer again costs no life
            // With 2 hearts, one distinct wrong answer is expected to leave the game's scene
            // active.
            Assert.True(Playing());
            Click(wrong[1]);
            // A second, different wrong answer is expected to end the game with the losing movie.
            Assert.Equal("c4c4o1b.mp4", Outcome());
        }

        // G2: hear a category, select every egg showing it, press check.
        static DinoEggGame DinoEggs(int hearts)
        {
            Host.CaietGame(4, 1, 2);
            DinoEggGame game = Host.Controller<DinoEggGame>();
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            // Three voice clips. The test reads the number after "kind" in the heard clip's name
            // and compares it with an egg's state index.
            game.Clips = Host.Clips("kind", 3, 3f);
            game.starsFX = Host.Effect();
            game.poofFX = Host.Effect();
            // Three egg spots, and the test asserts that exactly three eggs appear.
            game.eggsOPositions = Spots(3, 2);
            game.checkButton = Host.Sprite("check", new Vector3(0, -3, 0));
            game.relistenButton = Host.Sprite("relisten", new Vector3(3, -3, 0));
            game.openEggPrefab = Host.PrefabSequence("openEgg", 3);
            GameObject egg = Player.NewPrefab("egg");
            egg.AddComponent<BoxCollider2D>();
            // The prefab gets a collider before DinoEgg, so the eggs the game spawns from it can
            // receive clicks.
            game.eggPrefab = egg.AddComponent<DinoEgg>();
            // The three sequences sit under the egg in the order Number, Letter, Shape. Each has 2
            // states.
            ObjectSequence[] kinds = new[] { "Number", "Letter", "Shape" }.Select(n => Host.Sequence(n, 2, Vector3.zero, egg.transform)).ToArray();
            game.eggPrefab.Number = kinds[0];
            game.eggPrefab.Letter = kinds[1];
            game.eggPrefab.Shape = kinds[2];
            // the border is no state of the egg: it hangs under a state's picture
            game.eggPrefab.border = new GameObject("border");
            // The border is parented without keeping its world position, so it sits at the local
            // origin of the first state's picture.
            game.eggPrefab.border.transform.SetParent(kinds[0].children[0].transform, false);
            game.eggPrefab.border.SetActive(false);
            game.rounds = 2;
            // With the minimum and maximum both 2, every round shows exactly two matching eggs,
            // which the test asserts after selecting.
            game.goodEggsMin = 2;
            game.goodEggsMax = 2;
            game.lifeHUD = Host.Lives(hearts);
            Player.RunFor(0.1f);
            return game;
        }

        [Fact]
        public void DinoEggIsWonBySelectingTheHeardKindAndLostOnEmptyChecks()
        {
            DinoEggGame game = DinoEggs(3);
            for (int round = 0; round < 2; round++)
            {
                // A heard clip named "kind1", for example, gives kind 1.
                int kind = int.Parse(Heard().Substring("kind".Length));
                DinoEgg[] eggs = Object.FindObjectsOfType<DinoEgg>();
                Assert.Equal(3, eggs.Length);
                // Only eggs whose current state equals the heard kind are clicked, so the wrong
                // eggs stay unselected.
                foreach (DinoEgg egg in eggs.Where(e => e.CurrentChildIndex == kind)) Click(egg.gameObject);
                Assert.Equal(2, eggs.Count(e => e.selected));
                Click(game.checkButton);
                // The four-second wait covers the round's end before the next category is heard.
                Player.RunFor(4f);
            }
            Assert.Equal("c4c4o2g.mp4", Outcome());

            game = DinoEggs(2);
            // Checking with no egg selected counts as a wrong answer. The first costs one of the 2
            // hearts and the second ends the game.
            Click(game.checkButton);
            Assert.True(Playing());
            Click(game.checkButton);
            Assert.Equal("c4c4o2b.mp4", Outcome());
        }

        // G3: turn two cards at a time to pair each shape with its word, 3 pairs a round.
        [Fact]
        public void MemoryShapeIsWonByPairingShapesWithWordsAndAMismatchTurnsBack()
        {
            Host.CaietGame(4, 1, 3);
            MemoryShapeGame game = Host.Controller<MemoryShapeGame>();
            game.starsFX = Host.Effect();
            game.matchClip = Host.Clip("match");
            game.turnClip = Host.Clip("turn");
            // Six word clips. Clicking a card is expected to play the word whose number matches
            // its shape index.
            game.allWords = Host.Clips("word", 6, 1f);
            game.rounds = 2;
            game.shapes = Row(0, "s0", "s1", "s2", "s3", "s4", "s5").Select(go =>
            {
                MemoryCard shape = go.AddComponent<MemoryCard>();
                var set = new GameObject("set");
                set.transform.SetParent(go.transform, false);
                // Each card gets the same six kinds, so shapeSet's current index alone decides
                // which shape, and which word, the card shows.
                for (int k = 0; k < 6; k++)
                {
                    var kind = new GameObject("kind" + k);
                    kind.transform.SetParent(set.transform, false);
                    new GameObject("shape_sword" + k).transform.SetParent(kind.transform, false);
                    new GameObject("word_wword" + k).transform.SetParent(kind.transform, false);
                    kind.AddComponent<ObjectSequence>();
                }
                shape.shapeSet = set.AddComponent<ObjectSequence>();
                // The cover's alpha tells whether the card is face down: 1 means covered.
                shape.shapeFront = Host.Sprite("cover", go.transform.position, go.transform).GetComponent<SpriteRenderer>();
                return shape;
            }).ToArray();
            Player.RunFor(0.1f);

            for (int round = 0; round < 2; round++)
            {
                // Cards are grouped by shape index. For example, indexes 4,1,4,5,1,5 give the
                // three pairs {4,4}, {1,1} and {5,5}.
                var pairs = game.shapes.GroupBy(c => c.shapeSet.CurrentChildIndex).Select(g => g.ToArray()).ToArray();
                Assert.Equal(3, pairs.Length);
                // In the first round only, two cards from different pairs are turned, to check
                // that a mismatch turns back.
                if (round == 0)
                {
                    Click(pairs[0][0].gameObject);
                    Assert.Equal("word" + pairs[0][0].shapeSet.CurrentChildIndex, Heard());
                    Click(pairs[1][0].gameObject);
                    Player.RunFor(0.5f);
                    // After half a second both covers are expected to be fully opaque again,
                    // meaning the unmatched cards are hidden.
                    Assert.Equal(1f, pairs[0][0].shapeFront.color.a);
                    Assert.Equal(1f, pairs[1][0].shapeFront.color.a);
                }
                foreach (MemoryCard[] pair in pairs)
                {
                    Click(pair[0].gameObject);
                    Click(pair[1].gameObject);
                    Player.RunFor(0.5f);
                }
                // The extra wait lets the round end before the next round deals new shapes.
                Player.RunFor(1.5f);
            }
            Assert.Equal("c4c4o3g.mp4", Outcome());
        }

        // G4: make 10: set the bottom number with + and − so that top + bottom = 10, then check.
        static CastleMathGame Castle(int hearts)
        {
            Host.CaietGame(4, 1, 4);
            CastleMathGame game = Host.Controller<CastleMathGame>();
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            // Nine states each. State index plus 1 is the number shown, 1 to 9.
            game.topNumber = Host.Sequence("top", 9, new Vector3(0, 1, 0));
            game.bottomNumber = Host.Sequence("bottom", 9, new Vector3(0, -1, 0));
            // Index 0 is plus and index 1 is minus. SetBottomAndCheck uses only plus.
            game.buttons = Row(-3, "plus", "minus");
            game.checkButton = Host.Sprite("check", new Vector3(4, -3, 0));
            game.crown = Elements("crown");
            game.shield = Elements("shield");
            game.simbols = new[] { Host.Sequence("simbol", 4, new Vector3(6, 1, 0)) };
            game.character = Host.Sequence("character", 3, new Vector3(6, -1, 0));
            game.elementPosition1 = Spots(1, 3)[0];
            game.elementPosition2 = Spots(1, 4)[0];
            game.toAsk = 2;
            game.lifeHUD = Host.Lives(hearts);
            Player.RunFor(0.1f);
            return game;
        }

        // A crown or shield: 9 element sequences with 4 symbols each.
        static GameObject Elements(string name)
        {
            // The prefab holds nine child sequences of four states, one per element the game may
            // need.
            GameObject prefab = Player.NewPrefab(name);
            for (int i = 0; i < 9; i++) Host.Sequence("element" + i, 4, Vector3.zero, prefab.transform);
            return prefab;
        }

        static void SetBottomAndCheck(CastleMathGame game, int bottom)
        {
            // Bottom plus clicks starting from an unset number give the value bottom. The test
            // asserts this for the right answers.
            for (int i = 0; i < bottom; i++) Click(game.buttons[0]);
            Click(game.checkButton);
        }

        [Fact]
        public void CastleMathIsWonByMakingTenAndLostOnWrongSums()
        {
            CastleMathGame game = Castle(3);
            for (int q = 0; q < 2; q++)
            {
                // The check button stays hidden until the child sets a number.
                Assert.False(game.checkButton.activeSelf); // nothing to check before the child sets a number
                int top = (int)game.topNumber.CurrentChildIndex + 1;
                // For example, a top of 7 (index 6) needs 3 plus clicks, which leave the bottom at
                // index 2.
                SetBottomAndCheck(game, 10 - top);
                Assert.Equal(10 - top, (int)game.bottomNumber.CurrentChildIndex + 1);
                Player.RunFor(2.5f);
            }
            Assert.Equal("c4c4o4g.mp4", Outcome());

            game = Castle(2);
            // A top of 9 (index 8) needs 1, so 2 is wrong. Any other top needs at least 2, so 1 is
            // wrong.
            int wrong = game.topNumber.CurrentChildIndex == 8 ? 2 : 1;
            SetBottomAndCheck(game, wrong);
            Assert.True(Playing());
            // After a wrong check, the bottom number is expected to be hidden again, so the second
            // try starts from an unset number.
            Assert.False(game.bottomNumber.gameObject.activeSelf);
            SetBottomAndCheck(game, wrong);
            Assert.Equal("c4c4o4b.mp4", Outcome());
        }

        // G5: fill the blinking gap in a row of consecutive numbers with an answer bulb.
        static RoboNumberSortGame Robo(int hearts)
        {
            Host.CaietGame(4, 1, 5);
            RoboNumberSortGame game = Host.Controller<RoboNumberSortGame>();
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            // Five bulbs make the row of consecutive numbers, and three answer bulbs make the
            // choices.
            game.lightBulbs = Enumerable.Range(0, 5).Select(i => Bulb("bulb" + i, new Vector3(-4 + 2 * i, 2, 0))).ToArray();
            game.answerLightBulbs = Enumerable.Range(0, 3).Select(i => Bulb("answer" + i, new Vector3(-2 + 2 * i, -2, 0))).ToArray();
            game.robo = Host.Sequence("robo", 3, new Vector3(6, 0, 0));
            // Three questions, matching the three gap counts 1, 1 and 2 in the test.
            game.toAsk = 3;
            game.lifeHUD = Host.Lives(hearts);
            Player.RunFor(0.1f);
            return game;
        }

        static RoboLightBulb Bulb(string name, Vector3 position)
        {
            GameObject go = Host.Sprite(name, position);
            go.AddComponent<ObjectResetter>();
            RoboLightBulb bulb = go.AddComponent<RoboLightBulb>();
            bulb.lightBulb = Host.Sequence("light", 2, position, go.transform);
            // Nine number states. Both the gap bulb and the answers show their value through this
            // sequence's index.
            bulb.Number = Host.Sequence("number", 9, position, go.transform);
            return bulb;
        }

        static RoboLightBulb[] RightAndWrongAnswers(RoboNumberSortGame game)
        {
            // The gap is the one bulb whose tween is active. Single throws unless exactly one bulb
            // blinks, so with two gaps they are expected to blink one at a time.
            RoboLightBulb gap = game.lightBulbs.Single(b => b.bulbTween.IsActive());
            // Ordering by "differs from the gap" puts false before true, so index 0 is the right
            // answer and the wrong ones follow. Hidden answers are left out.
            return game.answerLightBulbs.Where(b => b.gameObject.activeSelf).OrderBy(b => b.Number.CurrentChildIndex != gap.Number.CurrentChildIndex).ToArray();
        }

        [Fact]
        public void RoboNumberSortIsWonByFillingTheGapsAndLostOnWrongNumbers()
        {
            RoboNumberSortGame game = Robo(3);
            foreach (int gaps in new[] { 1, 1, 2 })
            {
                // The test expects the number of hidden bulbs for each question to equal its gap
                // count.
                Assert.Equal(gaps, game.lightBulbs.Count(b => b.isHidden));
                for (int g = 0; g < gaps; g++)
                {
                    Click(RightAndWrongAnswers(game)[0].gameObject);
                    // Between two gaps of one question, the next gap is given time to start
                    // blinking.
                    Player.RunFor(0.6f);
                }
                Player.RunFor(2f);
            }
            Assert.Equal("c4c4o5g.mp4", Outcome());

            game = Robo(2);
            RoboLightBulb[] answers = RightAndWrongAnswers(game);
            // The same wrong answer is clicked twice and then a different one. Only the second
            // distinct wrong answer is expected to end the game.
            Click(answers[1].gameObject);
            Click(answers[1].gameObject);
            Assert.True(Playing());
            Click(answers[2].gameObject);
            Assert.Equal("c4c4o5b.mp4", Outcome());
        }

        // G6: continue a repeating pattern of shapes by choosing the shape hidden under "?".
        static LogicShapeGame Logic(int hearts)
        {
            Host.CaietGame(4, 1, 6);
            LogicShapeGame game = Host.Controller<LogicShapeGame>();
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            game.logicShapes = Enumerable.Range(0, 6).Select(i => Shape("shape" + i, new Vector3(-6 + 2 * i, 2, 0))).ToArray();
            game.answerShapes = Enumerable.Range(0, 3).Select(i => Shape("answer" + i, new Vector3(-2 + 2 * i, -2, 0))).ToArray();
            game.qMark = Host.Sprite("?", new Vector3(0, 4, 0));
            game.robo = Host.Sequence("robo", 3, new Vector3(6, -2, 0));
            game.toAsk = 3;
            game.lifeHUD = Host.Lives(hearts);
            Player.RunFor(0.1f);
            return game;
        }

        // A shape: two types with three subtypes each.
        static ObjectSequence Shape(string name, Vector3 position)
        {
            // A container with no states of its own. Its two child type sequences, of three
            // subtypes each, become its states.
            ObjectSequence shape = Host.Sequence(name, 0, position);
            shape.gameObject.AddComponent<BoxCollider2D>();
            for (int t = 0; t < 2; t++) Host.Sequence("type" + t, 3, position, shape.transform);
            return shape;
        }

        static uint Subtype(ObjectSequence shape)
        {
            // The subtype is the state of the ObjectSequence found on the shape's current type
            // child.
            return shape.GetCurrentSavedComponent<ObjectSequence>().CurrentChildIndex;
        }

        [Fact]
        public void LogicShapeIsWonByContinuingThePatternAndLostOnWrongShapes()
        {
            LogicShapeGame game = Logic(3);
            foreach (int chain in new[] { 2, 2, 3 })
            {
                // The gap is the first inactive shape in the row.
                int gap = System.Array.FindIndex(game.logicShapes, s => !s.gameObject.activeSelf);
                // A pattern repeating every chain shapes has the same shape chain places before
                // the gap. For example, chain 2 and a gap at 4 give logicShapes[2].
                ObjectSequence model = game.logicShapes[gap - chain];
                Assert.True(model.gameObject.activeSelf);
                // Single expects exactly one answer matching the model in both type and subtype.
                ObjectSequence right = game.answerShapes.Single(a => a.CurrentChildIndex == model.CurrentChildIndex && Subtype(a) == Subtype(model));
                Click(right.gameObject);
                Player.RunFor(2f);
            }
            Assert.Equal("c4c4o6g.mp4", Outcome());

            game = Logic(2);
            int hidden = System.Array.FindIndex(game.logicShapes, s => !s.gameObject.activeSelf);
            // The first question repeats every 2 shapes, so any answer whose subtype differs from
            // the shape 2 before the gap is wrong.
            ObjectSequence[] wrong = game.answerShapes.Where(a => Subtype(a) != Subtype(game.logicShapes[hidden - 2])).ToArray();
            Click(wrong[0].gameObject);
            Click(wrong[0].gameObject);
            Assert.True(Playing());
            Click(wrong[1].gameObject);
            Assert.Equal("c4c4o6b.mp4", Outcome());
        }

        // G7: hear the pictured word and click the circle with its first letter.
        static BubuImageLetterGame BubuLetters(int hearts)
        {
            Host.CaietGame(4, 1, 7);
            BubuImageLetterGame game = Host.Controller<BubuImageLetterGame>();
            // The four words have four different initials, so one letter identifies one word.
            string[] words = { "Ana", "Bec", "Cal", "Dor" };
            game.Clips = words.Select(w => Host.Clip(w)).ToArray();
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            game.spawnPosition = Spots(1, 3)[0];
            game.relistenButton = Host.Sprite("relisten", new Vector3(6, 3, 0));
            // The image prefab has no states of its own. Its children, named after the words,
            // become its states.
            game.imagePrefab = Host.PrefabSequence("images", 0);
            foreach (string w in words) new GameObject(w).transform.SetParent(game.imagePrefab.transform, false);
            game.answerCircle = Row(-1, "circle0", "circle1", "circle2");
            foreach (GameObject circle in game.answerCircle)
            {
                circle.AddComponent<ObjectResetter>();
                Host.Sequence("image", 4, circle.transform.position, circle.transform);
                // Each circle's letter sequence has one state per word, named by the word's first
                // letter.
                ObjectSequence letters = Host.Sequence("letter", 0, circle.transform.position, circle.transform);
                foreach (string w in words) new GameObject(w.Substring(0, 1)).transform.SetParent(letters.transform, false);
            }
            game.bubu = Host.Sequence("bubu", 3, new Vector3(6, -3, 0));
            game.toAsk = 2;
            game.lifeHUD = Host.Lives(hearts);
            Player.RunFor(0.1f);
            return game;
        }

        static string Letter(GameObject circle)
        {
            // GetComponentsInChildren lists the circle's sequences in hierarchy order, the image
            // sequence first, so index 1 is the letter sequence.
            return circle.GetComponentsInChildren<ObjectSequence>()[1].CurrentChild.name;
        }

        [Fact]
        public void BubuImageLetterIsWonByTheHeardInitialAndLostOnWrongLetters()
        {
            BubuImageLetterGame game = BubuLetters(3);
            for (int q = 0; q < 2; q++)
            {
                Player.RunFor(1f);
                // Replaying the word makes it the last playing voice, which Heard reads.
                Click(game.relistenButton);
                string initial = Heard().Substring(0, 1);
                Click(game.answerCircle.Single(c => Letter(c) == initial));
                Player.RunFor(2f);
            }
            Assert.Equal("c4c4o7g.mp4", Outcome());

            game = BubuLetters(2);
            // Heard() is called once per circle, while the first word is still the one playing.
            GameObject[] wrong = game.answerCircle.Where(c => Letter(c) != Heard().Substring(0, 1)).ToArray();
            Click(wrong[0]);
            Assert.True(Playing());
            Click(wrong[1]);
            Assert.Equal("c4c4o7b.mp4", Outcome());
        }

        // G8: an addition with crayon pictures: type the result on the keyboard and press check.
        static CrayonsCalcGame Crayons(int hearts)
        {
            Host.CaietGame(4, 1, 8);
            CrayonsCalcGame game = Host.Controller<CrayonsCalcGame>();
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            game.firstTerm = Display("first", -4);
            game.secondTerm = Display("second", -2);
            game.resultTerm = Display("result", 0);
            // Four crayons for each term and eight for the result, matching the generator ranges
            // 1–4 and 2–8.
            game.firstCrayonsArray = Enumerable.Range(0, 4).Select(i => Host.Sequence("crayon", 3, new Vector3(-6 + i, 4, 0))).ToArray();
            game.secondCrayonsArray = Enumerable.Range(0, 4).Select(i => Host.Sequence("crayon", 3, new Vector3(i, 4, 0))).ToArray();
            game.resultCrayonsArray = Enumerable.Range(0, 8).Select(i => Host.Sequence("crayon", 3, new Vector3(-6 + i, 5, 0))).ToArray();
            game.keyboard = Host.Controller<MathKeyboard>();
            // Keys "1" to "8", so the value n is at numberKeys[n - 1].
            game.keyboard.numberKeys = Row(-3, "1", "2", "3", "4", "5", "6", "7", "8");
            game.keyboard.DeleteKey = Host.Sprite("delete", new Vector3(-6, -5, 0));
            game.simpleCalc = Host.Controller<SimpleCalcGenerator>();
            game.simpleCalc.firstTermRange = new NumberRange(1, 4);
            game.simpleCalc.secondTermRange = new NumberRange(1, 4);
            game.simpleCalc.resultRange = new NumberRange(2, 8);
            game._blinker = Host.Controller<Games.Blinker>();
            game.checkButton = Host.Sprite("check", new Vector3(6, -5, 0));
            game.toAsk = 2;
            game.lifeHUD = Host.Lives(hearts);
            Player.RunFor(0.1f);
            return game;
        }

        static ObjectSequenceNumberDisplay Display(string name, float x)
        {
            ObjectSequenceNumberDisplay display = Host.Sprite(name, new Vector3(x, 2, 0)).AddComponent<ObjectSequenceNumberDisplay>();
            // One digit with ten states is enough, since results never exceed 8. Its index is the
            // value shown.
            display.numbers = new[] { Host.Sequence("digit", 10, new Vector3(x, 2, 0), display.transform) };
            return display;
        }

        static int Shown(ObjectSequence[] crayons)
        {
            return crayons.Count(c => c.gameObject.activeSelf);
        }

        [Fact]
        public void CrayonsCalcIsWonByTypingTheSumAndLostOnWrongResults()
        {
            CrayonsCalcGame game = Crayons(3);
            for (int q = 0; q < 2; q++)
            {
                // For example, 3 and 4 visible crayons give 7, typed with numberKeys[6].
                int sum = Shown(game.firstCrayonsArray) + Shown(game.secondCrayonsArray);
                Click(game.keyboard.numberKeys[sum - 1]);
                Assert.Equal(sum, (int)game.resultTerm.numbers[0].CurrentChildIndex);
                Click(game.checkButton);
                // After a right check, the result crayons are expected to show the sum.
                Assert.Equal(sum, Shown(game.resultCrayonsArray));
                Player.RunFor(2f);
            }
            Assert.Equal("c4c4o8g.mp4", Outcome());

            game = Crayons(2);
            // Key "8" (index 7) is wrong unless the sum is 8, in which case key "1" (index 0) is
            // used.
            GameObject wrongKey = game.keyboard.numberKeys[Shown(game.firstCrayonsArray) + Shown(game.secondCrayonsArray) == 8 ? 0 : 7];
            Click(wrongKey);
            Click(game.keyboard.DeleteKey);
            // Typing and then deleting leaves nothing to check. The test expects this check to
            // cost no heart, since one real wrong check after it still leaves the game running.
            Click(game.checkButton);
            Click(wrongKey);
            Click(game.checkButton);
            Assert.True(Playing());
            // A third check with the same wrong key is expected to take the second heart and end
            // the game.
            Click(wrongKey);
            Click(game.checkButton);
            Assert.Equal("c4c4o8b.mp4", Outcome());
        }

        // G9: hear a description and click the matching bench, two a round; a character sits on it.
        static FindGoodBankGame Banks(int hearts)
        {
            Host.CaietGame(4, 1, 9);
            FindGoodBankGame game = Host.Controller<FindGoodBankGame>();
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            game.charactersPrefab = Host.PrefabSequence("character", 3);
            // Four clips. HeardBank turns the number after "bank" in the heard clip's name into an
            // index into banks.
            game.clips = Host.Clips("bank", 4);
            game.banks = Row(-1, "bank1_1", "bank2_2", "bank3_3", "bank4_1");
            game.relistenButton = Host.Sprite("relisten", new Vector3(6, 3, 0));
            game.toAsk = 2;
            game.lifeHUD = Host.Lives(hearts);
            Player.RunFor(0.1f);
            return game;
        }

        static GameObject HeardBank(FindGoodBankGame game)
        {
            Player.RunFor(1f);
            Click(game.relistenButton);
            // For example, a heard clip named "bank2" gives banks[2], the third bench.
            return game.banks[int.Parse(Heard().Substring("bank".Length))];
        }

        [Fact]
        public void FindGoodBankIsWonByTheDescribedBenchesAndLostOnWrongOnes()
        {
            FindGoodBankGame game = Banks(3);
            for (int round = 0; round < 2; round++)
            {
                for (int found = 0; found < 2; found++)
                {
                    GameObject bank = HeardBank(game);
                    Click(bank);
                    // A right click seats one character, so the bench is expected to hold exactly
                    // one ObjectSequence.
                    Assert.Single(bank.GetComponentsInChildren<ObjectSequence>());
                }
                Player.RunFor(2f);
                // After the round ends, no ObjectSequence remains anywhere, so the seated
                // characters are removed before the next round.
                Assert.Empty(Object.FindObjectsOfType<ObjectSequence>());
            }
            Assert.Equal("c4c4o9g.mp4", Outcome());

            game = Banks(2);
            GameObject asked = HeardBank(game);
            GameObject[] wrong = game.banks.Where(b => b != asked).ToArray();
            Click(wrong[0]);
            // Clicking the same wrong bench twice is expected to cost only one heart, so the game
            // still runs until a second wrong bench.
            Click(wrong[0]);
            Assert.True(Playing());
            Click(wrong[1]);
            Assert.Equal("c4c4o9b.mp4", Outcome());
        }
    }
}
