// Scene pieces the workbook 4 games G10–G18 share: the scene name and outcome movies, lives,
// clickable sequences, digit displays, and a look at a game's private state to answer it.
using System;
using System.Reflection;
using SelbeRio.GameUtil;
using SelbeRio.Visual;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    static class Caiet4Part2Scene
    {
        /// <summary>A fresh player in the game's scene, named as the workbook names it.</summary>
        public static void Start(int game) { Host.Start("c4cap1caiet4game" + game); }

        public static string Won(int game) { return "c4c4o" + game + "g.mp4"; }

        public static string Lost(int game) { return "c4c4o" + game + "b.mp4"; }

        /// <summary>A life counter with the given number of hearts (it counts them as it wakes).</summary>
        public static LifeHUD Lives(int hearts)
        {
            var go = new GameObject("lifeHUD");
            go.SetActive(false);
            var hud = go.AddComponent<LifeHUD>();
            hud.hearts = new SpriteRenderer[hearts];
            for (int i = 0; i < hearts; i++) hud.hearts[i] = Host.Sprite("heart" + i, new Vector3(-8 + i, 4.5f, 5), go.transform).GetComponent<SpriteRenderer>();
            go.SetActive(true);
            return hud;
        }

        /// <summary>A sequence that is clicked itself (its mouse event sits on its own object).</summary>
        public static ObjectSequence Clickable(string name, int states, Vector3 position, Transform parent = null)
        {
            ObjectSequence seq = Host.Sequence(name, states, position, parent);
            seq.gameObject.AddComponent<BoxCollider2D>();
            return seq;
        }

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

        /// <summary>A private field of a game, read to know the right answer as the child hears it.</summary>
        public static T Get<T>(object target, string field)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static void Until(Func<bool> condition, float seconds = 20f)
        {
            Assert.True(Player.RunUntil(condition, seconds), "the game did not get there");
        }
    }
}
