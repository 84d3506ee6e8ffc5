using System.Linq;
using Scripts.Games.Game1;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;
using static Program.Tests.Caiet3Part1Scene;

namespace Program.Tests
{
    public class Caiet3GamesPart1Tests
    {
        // ---- MusicalGame: click the instruments in the order their sounds were heard ----

        static ObjectSequence[] MusicalGame(int hearts)
        {
            var instruments = Enumerable.Range(0, 3).Select(i => Clickable("instrument" + i, 3, new Vector3(-3 + 3 * i, 0, 0))).ToArray();
            Make<MusicalGame>("MusicalGame", g =>
            {
                g.instruments = instruments;
                g.instrumentSounds = Host.Clips("kind", 3);
                g.correctSound = Host.Clip("correct"); g.wrongSound = Host.Clip("wrong");
                g.relistenButton = Host.Sprite("relisten", new Vector3(6, -3, 0));
                g.lifeHUD = Lives(hearts);
            });
            return instruments;
        }

        /// <summary>Waits until the heard sequence ends and clicks, for each sound, the instrument that
        /// shows its kind (or, when wrong, one that does not); returns how many sounds were heard.</summary>
        static int RepeatHeard(ObjectSequence[] instruments, Ear ear, bool right)
        {
            Assert.True(Player.RunUntil(() => ear.Done, 10));
            string[] heard = ear.heard.ToArray();
            ear.heard.Clear();
            foreach (string kind in heard)
                Host.ClickOn(instruments.First(i => (i.CurrentChild.name == kind.Substring(4)) == right).gameObject);
            return heard.Length;
        }

        [Fact]
        public void MusicalGameIsWonByRepeatingTwoSequencesOfEachLengthAndLostByWrongInstruments()
        {
            Begin(1);
            ObjectSequence[] instruments = MusicalGame(3);
            Ear ear = Listen();
            int[] lengths = Enumerable.Range(0, 6).Select(q => RepeatHeard(instruments, ear, true)).ToArray();
            Assert.Equal(new[] { 1, 1, 2, 2, 3, 3 }, lengths);
            Assert.Equal(3, instruments.Select(i => i.CurrentChildIndex).Distinct().Count());
            Assert.Equal("c3c3o1g.mp4", Host.Outcome());
            Assert.Empty(Player.Exceptions);

            Begin(1);
            instruments = MusicalGame(2);
            ear = Listen();
            Assert.True(Player.RunUntil(() => ear.Done, 10));
            foreach (ObjectSequence wrong in instruments.Where(i => i.CurrentChild.name != ear.heard[0].Substring(4)).ToArray())
                Host.ClickOn(wrong.gameObject);
            Assert.Equal("c3c3o1b.mp4", Host.Outcome());
        }
    }
}
