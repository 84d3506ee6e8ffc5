// Scene pieces the chapter games of part 3 share: the scene and its play list, a life counter.
using SelbeRio.GameUtil;
using SelbeRio.Interface.InterfacePlayList;
using UnityEngine;

namespace Program.Tests
{
    static class ChapterPart3Scene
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
            var go = new GameObject("LifeHUD");
            go.SetActive(false);
            LifeHUD hud = go.AddComponent<LifeHUD>();
            hud.hearts = new SpriteRenderer[hearts];
            for (int i = 0; i < hearts; i++) hud.hearts[i] = Host.Sprite("heart" + i, new Vector3(-8 + i, 4, 0), go.transform).GetComponent<SpriteRenderer>();
            go.SetActive(true);
            return hud;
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
    }
}
