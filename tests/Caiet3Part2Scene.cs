// Scene building shared by the Workbook 3 games of part 2: lives, buttons, image sequences and
// prefabs, as their scenes hold them.
using System.Linq;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using UnityEngine;

namespace Program.Tests
{
    static class Caiet3Part2
    {
        /// <summary>Starts the named Workbook 3 game scene and adds the game's controller; its Start runs on the first frame.</summary>
        public static T Game<T>(string scene) where T : MonoBehaviour
        {
            Host.Start(scene);
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        /// <summary>A life counter with the given number of hearts.</summary>
        public static LifeHUD Lives(int hearts)
        {
            var go = new GameObject("LifeHUD");
            go.SetActive(false);
            LifeHUD hud = go.AddComponent<LifeHUD>();
            hud.hearts = Enumerable.Range(0, hearts).Select(i => new GameObject("heart" + i).AddComponent<SpriteRenderer>()).ToArray();
            go.SetActive(true);
            return hud;
        }

        /// <summary>An object holding a sprite with no collider, named as the code reads it.</summary>
        public static GameObject Image(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.AddComponent<SpriteRenderer>().sprite = new Sprite();
            return go;
        }

        /// <summary>An ObjectSequence whose states are images with the given names.</summary>
        public static ObjectSequence Images(string name, Transform parent, params string[] names)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            foreach (string n in names) Image(n, go.transform);
            return go.AddComponent<ObjectSequence>();
        }

        /// <summary>A prefab ObjectSequence (outside the scene) whose states are images with the given names.</summary>
        public static ObjectSequence Prefab(string name, params string[] names)
        {
            GameObject go = Player.NewPrefab(name);
            foreach (string n in names) Image(n, go.transform);
            return go.AddComponent<ObjectSequence>();
        }

        /// <summary>Blank clips named as the given names.</summary>
        public static AudioClip[] Voices(params string[] names)
        {
            return names.Select(n => Host.Clip(n)).ToArray();
        }

        /// <summary>Runs frames until the condition holds, failing the test when it never does.</summary>
        public static void Until(System.Func<bool> condition, float maxSeconds = 20f)
        {
            Xunit.Assert.True(Player.RunUntil(condition, maxSeconds), "the game did not get there");
        }
    }
}
