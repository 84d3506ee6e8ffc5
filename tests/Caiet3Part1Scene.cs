// Scene pieces the workbook 3 games of part 1 share: the scene as the workbook opens it, a life
// counter, objects set up while inactive, clickable sequences and an ear for the voice layer.
using System.Collections.Generic;
using SelbeRio.GameUtil;
using SelbeRio.Sound;
using SelbeRio.Visual;
using UnityEngine;

namespace Program.Tests
{
    static class Caiet3Part1Scene
    {
        /// <summary>Starts the scene "c3cap1caiet3game{game}" as workbook 3 names its games.</summary>
        public static void Begin(int game)
        {
            Host.Start("c3cap1caiet3game" + game);
        }

        /// <summary>A life counter with the given number of hearts.</summary>
        public static LifeHUD Lives(int hearts)
        {
            return Make<LifeHUD>("LifeHUD", hud =>
            {
                hud.hearts = new SpriteRenderer[hearts];
                for (int i = 0; i < hearts; i++) hud.hearts[i] = Host.Sprite("heart" + i, new Vector3(-8 + i, 4.5f, 0), hud.transform).GetComponent<SpriteRenderer>();
            });
        }

        /// <summary>Adds a component to a new object that is inactive while its fields are set.</summary>
        public static T Make<T>(string name, System.Action<T> setup) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            setup(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>An ObjectSequence with states "0".."n-1" that is clicked as a whole (a collider on its root).</summary>
        public static ObjectSequence Clickable(string name, int states, Vector3 position, Transform parent = null)
        {
            ObjectSequence seq = Host.Sequence(name, states, position, parent);
            seq.gameObject.AddComponent<BoxCollider2D>();
            return seq;
        }

        /// <summary>Hears the voice layer: the name of every voice sound that starts, in order.</summary>
        public class Ear : MonoBehaviour
        {
            public readonly List<string> heard = new List<string>();
            readonly HashSet<AudibleSound> known = new HashSet<AudibleSound>();

            float lastSound;

            /// <summary>Something was heard and the voice layer has been quiet for a moment since.</summary>
            public bool Done { get { return heard.Count > 0 && Time.time - lastSound >= 0.1f; } }

            void LateUpdate()
            {
                foreach (AudibleSound sound in SoundManager.getInstance().getAudibleSoundsByLayer(SoundManager.VOICE))
                {
                    if (sound.isPlaying) lastSound = Time.time;
                    if (known.Add(sound)) heard.Add(sound.Name);
                }
            }
        }

        public static Ear Listen()
        {
            return new GameObject("Ear").AddComponent<Ear>();
        }
    }
}
