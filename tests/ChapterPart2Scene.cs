// Scene pieces the chapter games of part 2 share: the scene and its play list, a life counter,
// objects set up while inactive and prefabs.
using System.Reflection;
using SelbeRio.GameUtil;
using SelbeRio.Interface.InterfacePlayList;
using UnityEngine;

namespace Program.Tests
{
    static class ChapterPart2Scene
    {
        /// <summary>Starts the scene "cap{chapter}game{level}" as the chapter's play list opens it:
        /// the game action followed by its NONE placeholder.</summary>
        public static void Begin(int chapter, int level)
        {
            string scene = "cap" + chapter + "game" + level;
            Host.Start(scene);
            Host.Chapter(chapter - 1, new InterfaceAction(ActionType.PLAYLIST, scene), new InterfaceAction(ActionType.NONE, ""));
        }

        /// <summary>A life counter with the given number of hearts.</summary>
        public static LifeHUD Lives(int hearts)
        {
            return Make<LifeHUD>("LifeHUD", hud =>
            {
                hud.hearts = new SpriteRenderer[hearts];
                for (int i = 0; i < hearts; i++) hud.hearts[i] = Host.Sprite("heart" + i, new Vector3(-8 + i, 4, 0), hud.transform).GetComponent<SpriteRenderer>();
            });
        }

        /// <summary>Adds a component to a new object that is inactive while its fields are set.</summary>
        public static T Make<T>(string name, System.Action<T> setup, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            setup(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>A prefab (outside the scene) with the component added to its root.</summary>
        public static T Prefab<T>(string name, System.Action<T> setup = null) where T : Component
        {
            T c = Player.NewPrefab(name).AddComponent<T>();
            if (setup != null) setup(c);
            return c;
        }

        /// <summary>Sets a field as the scene does, [SerializeField] private ones too.</summary>
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>An empty object at a position, optionally under a parent.</summary>
        public static Transform Point(string name, Vector3 position, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.position = position;
            return go.transform;
        }
    }
}
