/*
 * Tests SimpleCalcGenerator and SimpleCalc. A generator gets ranges for both terms and the result;
 * each test sets its flags, calls Configure and only then calls GenerateCalc. Every generated calc
 * is checked to stay inside the three ranges and to round-trip through ToString and FromString.
 * Other tests cover the trecere flags, configurations that yield no calc, a parse error and
 * GenerateCloseNumbers.
 */
using System.Collections.Generic;
using System.Linq;
using MathUtil;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class MathUtilTests
    {
        static SimpleCalcGenerator Generator(NumberRange first, NumberRange second, NumberRange result)
        {
            // Returns the generator unconfigured. Callers set their flags and then call Configure
            // before any GenerateCalc, as every test here does.
            Host.Start();
            var gen = new GameObject("generator").AddComponent<SimpleCalcGenerator>();
            gen.firstTermRange = first;
            gen.secondTermRange = second;
            gen.resultRange = result;
            return gen;
        }

        static void AssertKeepsRangesAndParsesBack(SimpleCalcGenerator gen, SimpleCalc calc)
        {
            Assert.NotNull(calc);
            Assert.True(gen.firstTermRange.verify(calc.FirstTerm), calc.ToString());
            Assert.True(gen.secondTermRange.verify(calc.SecondTerm), calc.ToString());
            Assert.True(gen.resultRange.verify(calc.getResult()), calc.ToString());
            // The text form must parse back with SUCCES into a calc that compares equal with ==.
            Assert.Equal(SimpleCalc.ParseResult.SUCCES, SimpleCalc.FromString(calc.ToString(), out SimpleCalc parsed));
            Assert.True(parsed == calc);
        }

        [Fact]
        public void AdditionsWithoutCarryKeepTheRangesParseBackAndNeverRepeat()
        {
            SimpleCalcGenerator gen = Generator(new NumberRange(1, 50), new NumberRange(1, 50), new NumberRange(10, 60));
            gen.canHaveTrecere = false;
            gen.Configure();
            var seen = new HashSet<string>();
            for (int i = 0; i < 25; i++)
            {
                SimpleCalc calc = gen.GenerateCalc();
                AssertKeepsRangesAndParsesBack(gen, calc);
                Assert.Equal(MathOperation.ADDITION, calc.operation);
                Assert.False(calc.HasTrecere(out bool[] spots), calc.ToString());
                // Both text forms of each calc are recorded but only the plain one is checked. So
                // a new calc also fails if its plain text matches an earlier calc's ToString(true)
                // form.
                Assert.True(seen.Add(calc.ToString()), "repeated " + calc);
                seen.Add(calc.ToString(true));
            }
        }

        [Fact]
        public void SubtractionsHaveTheCarryExactlyWhereTheSpecialCheckAsks()
        {
            SimpleCalcGenerator gen = Generator(new NumberRange(20, 99), new NumberRange(1, 99), new NumberRange(0, 99));
            gen.useAddition = false;
            gen.useSubstraction = true;
            gen.mustHaveTrecere = true;
            gen.specialTrecereCheck = true;
            // HasTrecere must report exactly these spots, false then true, for every calc; having
            // some trecere somewhere is not enough.
            gen.specialTrecereCheckParams = new[] { false, true };
            gen.Configure();
            for (int i = 0; i < 20; i++)
            {
                SimpleCalc calc = gen.GenerateCalc();
                AssertKeepsRangesAndParsesBack(gen, calc);
                Assert.Equal(MathOperation.SUBTRACTION, calc.operation);
                Assert.True(calc.HasTrecere(out bool[] spots), calc.ToString());
                Assert.Equal(new[] { false, true }, spots);
            }
        }

        [Fact]
        public void InconsistentImpossibleOrSpentConfigurationsGiveNull()
        {
            // canHaveTrecere false and mustHaveTrecere true cannot both hold, so the first call
            // gives null.
            SimpleCalcGenerator gen = Generator(new NumberRange(1, 9), new NumberRange(1, 9), new NumberRange(0, 20));
            gen.canHaveTrecere = false;
            gen.mustHaveTrecere = true;
            gen.Configure();
            Assert.Null(gen.GenerateCalc());

            // Terms of 1 or 2 add up to at most 4, so no addition reaches the result range 50 to
            // 60. Generation gives null and logs MAX_GEN_ITTERATIONS.
            gen = Generator(new NumberRange(1, 2), new NumberRange(1, 2), new NumberRange(50, 60));
            gen.Configure();
            Assert.Null(gen.GenerateCalc());
            Assert.Contains(Debug.Lines, l => l.Contains("MAX_GEN_ITTERATIONS"));

            // 1+1, 2+1 (with 1+2 remembered) and 2+2 are all there is.
            gen = Generator(new NumberRange(1, 2), new NumberRange(1, 2), new NumberRange(0, 10));
            gen.Configure();
            var made = new[] { gen.GenerateCalc(), gen.GenerateCalc(), gen.GenerateCalc() };
            Assert.Equal(new[] { 2, 3, 4 }, made.Select(c => c.getResult()).OrderBy(r => r));
            // Once all three sums are used, a fourth call has nothing new left and gives null.
            Assert.Null(gen.GenerateCalc());
        }

        [Fact]
        public void AnOperatorAfterTheEqualSignIsAParseError()
        {
            // The 3+9 after the equal sign makes FromString return EMPTY_TERM and leave parsed
            // null.
            Assert.Equal(SimpleCalc.ParseResult.EMPTY_TERM, SimpleCalc.FromString("12=3+9", out SimpleCalc parsed));
            Assert.Null(parsed);
        }

        [Fact]
        public void CloseNumbersAreDistinctNeighboursInsideTheRange()
        {
            for (int seed = 0; seed < 20; seed++)
            {
                // Each of the 20 seeds sends the random choices down a different path while
                // keeping every run repeatable.
                Random.InitState(seed);
                // At the bottom of the range 1 has no neighbour below, so its two close numbers
                // must be 2 and 3.
                Assert.Equal(new[] { 2, 3 }, SimpleCalcGenerator.GenerateCloseNumbers(1, new NumberRange(1, 9), 2).OrderBy(n => n));
                List<int> close = SimpleCalcGenerator.GenerateCloseNumbers(5, 1, 9, 3);
                Assert.Equal(3, close.Distinct().Count());
                // The overload taking the range as two ints must give three distinct numbers, none
                // of them 5, all between 2 and 8.
                Assert.All(close, n => Assert.True(n != 5 && n >= 2 && n <= 8));
            }
        }
    }
}
