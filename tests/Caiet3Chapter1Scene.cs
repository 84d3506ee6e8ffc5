// Scene pieces the workbook 3 chapter 1 games share beyond Host: an ear for the voice layer.
using System.Collections.Generic;
using SelbeRio.Sound;
using UnityEngine;

namespace Program.Tests
{
    static class Caiet3Chapter1Scene
    {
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
