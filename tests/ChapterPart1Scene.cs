// Scene building shared by the chapter games of part 1: objects whose fields must be set before
// Awake, private serialized fields, lives, the chapter play list, and playing until an outcome.
using System;
using System.Reflection;
using SelbeRio.GameUtil;
using SelbeRio.Interface.InterfacePlayList;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests
{
    static class ChapterPart1Scene
    {
        /// <summary>Starts the game scene with a chapter list (the game, then a NONE placeholder).</summary>
        public static void Start(string scene, int chapterIndex)
        {
            Host.Start(scene);
            Host.Chapter(chapterIndex, new InterfaceAction(ActionType.PLAYLIST, scene), new InterfaceAction(ActionType.NONE, string.Empty));
        }

        /// <summary>Adds a component whose fields are set before its Awake, as a scene's saved values are.</summary>
        public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
        {
            bool active = go.activeSelf;
            go.SetActive(false);
            T c = go.AddComponent<T>();
            set?.Invoke(c);
            go.SetActive(active);
            return c;
        }

        public static T Add<T>(string name, Action<T> set = null) where T : Component
        {
            return Add(new GameObject(name), set);
        }

        /// <summary>Sets a field by name, private serialized ones too.</summary>
        public static void Set(object target, string field, object value)
        {
            Type t = target.GetType();
            FieldInfo f = null;
            for (; f == null && t != null; t = t.BaseType)
                f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(target, value);
        }

        public static T Get<T>(object target, string field)
        {
            Type t = target.GetType();
            FieldInfo f = null;
            for (; f == null && t != null; t = t.BaseType)
                f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return (T)f.GetValue(target);
        }

        /// <summary>An ObjectSequence of plain sprites "0" … states-1 (no colliders: fewer contacts to work out).</summary>
        public static SelbeRio.Visual.ObjectSequence Plain(string name, int states, Vector3 position, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.position = position;
            for (int i = 0; i < states; i++) new GameObject(i.ToString()).AddComponent<SpriteRenderer>().transform.SetParent(go.transform, false);
            return go.AddComponent<SelbeRio.Visual.ObjectSequence>();
        }

        public static LifeHUD Lives(int count)
        {
            return Add<LifeHUD>("lifeHud", h =>
            {
                h.hearts = new SpriteRenderer[count];
                for (int i = 0; i < count; i++) h.hearts[i] = new GameObject("heart" + i).AddComponent<SpriteRenderer>();
            });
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
