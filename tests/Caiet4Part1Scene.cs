// Scene building shared by the tests of the workbook 4 games G1–G9: the game's scene by name, lives,
// prefab sequences, rows of clickable sprites, and what the child hears.
using System.Linq;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using UnityEngine;

namespace Program.Tests
{
    static class Caiet4Part1Scene
    {
        /// <summary>A fresh player in the game's scene, named as the app names it.</summary>
        public static void Begin(int game)
        {
            Host.Start("c4cap1caiet4game" + game);
        }

        /// <summary>The game's controller on its own object; its fields are set before its Start runs.</summary>
        public static T Game<T>() where T : Component
        {
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        /// <summary>A life display with one heart per life (its Awake counts them).</summary>
        public static LifeHUD Lives(int hearts)
        {
            var go = new GameObject("Lives");
            go.SetActive(false);
            LifeHUD hud = go.AddComponent<LifeHUD>();
            hud.hearts = Enumerable.Range(0, hearts).Select(i => Host.Sprite("heart" + i, new Vector3(i, 6, 0), go.transform).GetComponent<SpriteRenderer>()).ToArray();
            go.SetActive(true);
            return hud;
        }

        /// <summary>A prefab ObjectSequence (outside the scene until instantiated) with children named 0 … states-1.</summary>
        public static ObjectSequence PrefabSequence(string name, int states)
        {
            GameObject prefab = Player.NewPrefab(name);
            for (int i = 0; i < states; i++)
            {
                var child = new GameObject(i.ToString());
                child.transform.SetParent(prefab.transform, false);
                child.AddComponent<SpriteRenderer>().sprite = new Sprite();
            }
            return prefab.AddComponent<ObjectSequence>();
        }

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
