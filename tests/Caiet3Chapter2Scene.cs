// Scene building the workbook 3 chapter 2 games share beyond Host: image sequences and voices.
using System.Linq;
using SelbeRio.Visual;
using UnityEngine;

namespace Program.Tests
{
    static class Caiet3Chapter2Scene
    {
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

        /// <summary>Blank clips named as the given names.</summary>
        public static AudioClip[] Voices(params string[] names)
        {
            return names.Select(n => Host.Clip(n)).ToArray();
        }
    }
}
