// Scene building the tests of the workbook 4 games G1–G9 share beyond Host: rows of clickable sprites,
// spots, what the child hears and the outcome.
using System.Linq;
using SelbeRio.Sound;
using UnityEngine;

namespace Program.Tests
{
    static class Caiet4Games1To9Scene
    {
        /// <summary>Clickable sprites with the given names in a row at height y, 2 units apart.</summary>
        public static GameObject[] Row(float y, params string[] names)
        {
            return names.Select((n, i) => Host.Sprite(n, new Vector3(-6 + 2 * i, y, 0))).ToArray();
        }

        /// <summary>Transforms at the given height, 2 units apart.</summary>
        public static Transform[] Spots(int count, float y)
        {
            return Enumerable.Range(0, count).Select(i => new GameObject("spot" + i) { transform = { position = new Vector3(-6 + 2 * i, y, 0) } }.transform).ToArray();
        }

        /// <summary>The name of the voice the child heard last.</summary>
        public static string Heard()
        {
            return SoundManager.getInstance().getAudibleSoundsByLayer("VOICE").Last(s => s.isPlaying).Name;
        }

        /// <summary>True while the game's scene is still the active one (die has not navigated away).</summary>
        public static bool Playing()
        {
            return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.StartsWith("c4cap1caiet4game");
        }

        /// <summary>The outcome movie die queued; no script threw or logged an error on the way.</summary>
        public static string Outcome()
        {
            string movie = Host.Outcome();
            Xunit.Assert.Empty(Player.Exceptions);
            Xunit.Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Error: "));
            return movie;
        }

        /// <summary>Clicks the object and lets a few frames pass.</summary>
        public static void Click(GameObject go)
        {
            Host.ClickOn(go);
            Player.RunFor(0.1f);
        }
    }
}
