// Workbook 4 games G10–G18 played like a child through the mouse, to the outcome movie die queues.
using System.Linq;
using Games;
using MathUtil;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;
using S = Program.Tests.Caiet4Part2Scene;

namespace Program.Tests
{
    public class Caiet4GamesPart2Tests
    {
        // G10: a subtraction with crossed-out crayons; the result is typed on the keys, then checked.
        static Games.Game10.ObjectSubstractionCalcGame SubtractionScene(int hearts)
        {
            S.Start(10);
            var game = new GameObject("game").AddComponent<Games.Game10.ObjectSubstractionCalcGame>();
            game.toAsk = 2;
            game.goodFXClip = Host.Clip("good");
            game.badFXClip = Host.Clip("bad");
            game.starsFX = Host.Effect();
            game.line = Player.NewPrefab("line");
            game._blinker = new GameObject("blinker").AddComponent<Blinker>();
            game.firstTerm = S.Digits("first", new Vector3(-20, 5, 0));
            game.secondTerm = S.Digits("second", new Vector3(-18, 5, 0));
            game.resultTerm = S.Digits("result", new Vector3(-16, 5, 0));
            game.firstCrayonsArray = S.Row("crayon", 9, 3, -4);
            game.resultCrayonsArray = S.Row("left", 9, 3, -6);
            game.checkButton = Host.Sprite("check", new Vector3(4, -2, 0));
            game.keyboard = new GameObject("keyboard").AddComponent<MathKeyboard>();
            game.keyboard.numberKeys = Enumerable.Range(1, 9).Select(n => Host.Sprite(n.ToString(), new Vector3(-9 + 2 * n, 0, 0))).ToArray();
            game.simpleCalc = new GameObject("calc").AddComponent<SimpleCalcGenerator>();
            game.simpleCalc.useAddition = false;
            game.simpleCalc.useSubstraction = true;
            game.simpleCalc.firstTermRange = new NumberRange(2, 9);
            game.simpleCalc.secondTermRange = new NumberRange(1, 8);
            game.simpleCalc.resultRange = new NumberRange(1, 9);
            game.lifeHUD = S.Lives(hearts);
            Player.Step();
            return game;
        }

        [Fact]
        public void G10SubtractionIsTypedOnTheKeysAndChecked()
        {
            var game = SubtractionScene(3);
            for (int round = 0; round < game.toAsk; round++)
            {
                S.Until(() => S.Get<bool>(game, "canClick"));
                SimpleCalc calc = S.Get<SimpleCalc>(game, "_calc");
                Assert.Equal(calc.FirstTerm, game.firstCrayonsArray.Count(c => c.gameObject.activeSelf));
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
            Host.ClickOn(game.checkButton);
            Assert.Equal(1, game.lifeHUD._currentLifes);
            Host.ClickOn(game.checkButton);
            Assert.Equal(S.Lost(10), Host.Outcome());
        }
    }
}
