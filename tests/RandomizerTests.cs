/*
 * Tests of the randomizers that draw each number of a range once per round: a scene component over
 * 3..7, a Randomizer over six items with some indices blocked, and randomizers that start a new
 * round by themselves. Each test collects its draws with Draw and compares the sorted draws of one
 * round with the whole range. Only which numbers came and that none repeated is checked, never
 * their order.
 */
using System.Collections.Generic;
using System.Linq;
using SelbeRio.GameUtil;
using SelbeRio.GameUtil.RandomizerRules;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class RandomizerTests
    {
        /// <summary>
        /// Calls draw count times and keeps the results in call order, so a test can cut them into
        /// rounds with Skip and Take.
        /// </summary>
        static List<int> Draw(System.Func<int> draw, int count)
        {
            var drawn = new List<int>();
            for (int i = 0; i < count; i++) drawn.Add(draw());
            return drawn;
        }

        [Fact]
        public void ARandomizerNeverRepeatsUntilReset()
        {
            Host.Start();
            GameObject prefab = Player.NewPrefab("soccer");
            SoccerRandomnes setup = prefab.AddComponent<SoccerRandomnes>();
            setup.min = 3;
            setup.max = 7;
            // min and max are set on the prefab before Instantiate, so the copy starts with the
            // range 3..7, which is five numbers.
            SoccerRandomnes soccer = Object.Instantiate(prefab).GetComponent<SoccerRandomnes>();

            for (int round = 0; round < 3; round++)
            {
                Assert.True(soccer.hasNumbersLeft);
                List<int> drawn = Draw(() =>
                {
                    int n = soccer.GetRandomNumber();
                    // Each draw must be recorded as lastBlock at once, before the next draw.
                    Assert.Equal(n, soccer.lastBlock);
                    return n;
                }, 5);
                // Sorting removes the random order: five draws over 3..7 must give each of 3, 4,
                // 5, 6 and 7 exactly once.
                Assert.Equal(new[] { 3, 4, 5, 6, 7 }, drawn.OrderBy(n => n));
                Assert.False(soccer.hasNumbersLeft);
                // Without this reset, the hasNumbersLeft check at the start of the next round
                // would fail.
                soccer.ResetRandomnes();
            }
        }

        [Fact]
        public void BlocksHoldUntilResetAndASpentRandomizerStaysSpent()
        {
            var items = new string[6];
            var r = new Randomizer(items, false);
            // Blocking 2 and 4 among indices 0..5 leaves four numbers, 0, 1, 3 and 5.
            r.randomRule.addBlock(2);
            r.randomRule.addBlock(4);
            Assert.Equal(4, r.randomRule.getNumbersLeft());
            Assert.Equal(new[] { 0, 1, 3, 5 }, Draw(() => r.getRandom(false), 4).OrderBy(n => n));
            Assert.False(r.randomRule.hasNumbersLeft());

            // Spent: still draws inside the range, and stays spent until Reset.
            Assert.All(Draw(() => r.getRandom(), 10), n => Assert.InRange(n, 0, 5));
            Assert.False(r.randomRule.hasNumbersLeft());

            r.randomRule.Reset();
            Assert.Equal(6, r.randomRule.getNumbersLeft());
            // Right after Reset, removing whatever getLastBlock returns must still leave all six
            // numbers available.
            r.randomRule.removeBlock(r.randomRule.getLastBlock());
            Assert.Equal(6, r.randomRule.getNumbersLeft());
        }

        [Fact]
        public void AutoResetAndSemiRandomStartNewRoundsByThemselves()
        {
            // A range of 0..2 with the third argument true: 30 draws with no manual reset must
            // form ten rounds, each holding 0, 1 and 2 once.
            var questions = new Randomizer(0, 2, true);
            List<int> drawn = Draw(() => questions.getRandom(false), 30);
            for (int round = 0; round < 10; round++)
                Assert.Equal(new[] { 0, 1, 2 }, drawn.Skip(round * 3).Take(3).OrderBy(n => n));

            // The round check expects 0..3, so a SemiRandom built over the list 7, 8, 9, 10
            // returns positions in the list, not the values.
            Randomizer semi = Randomizer.CreateRandomizer<SemiRandom>(new List<int> { 7, 8, 9, 10 });
            drawn = Draw(() => semi.getRandom(false), 40);
            for (int round = 0; round < 10; round++)
                Assert.Equal(new[] { 0, 1, 2, 3 }, drawn.Skip(round * 4).Take(4).OrderBy(n => n));

            // A one-number range, 5..5, must keep returning 5 across rounds.
            Randomizer one = Randomizer.CreateRandomizer<SemiRandom>(5, 5);
            Assert.All(Draw(() => one.getRandom(), 3), n => Assert.Equal(5, n));
        }
    }
}
