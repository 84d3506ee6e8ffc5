// Scene pieces the workbook 4 games G10–G18 share beyond Host: outcome movies, digit displays and
// rows of sequences.
using SelbeRio.Visual;
using UnityEngine;

namespace Program.Tests
{
    static class Caiet4Games10To18Scene
    {
        public static string Won(int game) { return "c4c4o" + game + "g.mp4"; }

        public static string Lost(int game) { return "c4c4o" + game + "b.mp4"; }

        /// <summary>A one-digit display with digit sequences 0..9, as the calc games show terms.</summary>
        public static ObjectSequenceNumberDisplay Digits(string name, Vector3 position)
        {
            var display = new GameObject(name).AddComponent<ObjectSequenceNumberDisplay>();
            display.numbers = new[] { Host.Sequence(name + "Digit", 10, position, display.transform) };
            return display;
        }

        /// <summary>Sequences count, each with states states, far from the clickable pieces.</summary>
        public static ObjectSequence[] Row(string name, int count, int states, float y)
        {
            var row = new ObjectSequence[count];
            for (int i = 0; i < count; i++) row[i] = Host.Sequence(name + i, states, new Vector3(-20 + i, y, 0));
            return row;
        }
    }
}
