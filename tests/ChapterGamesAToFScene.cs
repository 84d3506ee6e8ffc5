// Scene building the chapter games A_LetterChoose to FigureStuff share beyond Host: plain sequences without colliders,
// and playing until an outcome.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests
{
    static class ChapterGamesAToFScene
    {
        /// <summary>An ObjectSequence of plain sprites "0" … states-1 (no colliders: fewer contacts to work out).</summary>
        public static SelbeRio.Visual.ObjectSequence Plain(string name, int states, Vector3 position, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.position = position;
            for (int i = 0; i < states; i++) new GameObject(i.ToString()).AddComponent<SpriteRenderer>().transform.SetParent(go.transform, false);
            return go.AddComponent<SelbeRio.Visual.ObjectSequence>();
        }

        /// <summary>The movie die queued; no script may have thrown on the way.</summary>
        public static string Outcome()
        {
            string movie = Host.Outcome();
            Assert.Empty(Player.Exceptions);
            return movie;
        }

        public static bool Over { get { return SceneManager.GetActiveScene().name == "VideoPlayer"; } }

        /// <summary>Clicks what next() names (nothing while it gives null) until the video player loads.</summary>
        public static void PlayUntilOver(Func<GameObject> next, float maxSeconds = 120f)
        {
            double end = Time.time + maxSeconds;
            while (!Over && Time.time < end)
            {
                GameObject target = next();
                if (target == null) Player.Step();
                else Host.ClickOn(target);
            }
        }
    }
}
