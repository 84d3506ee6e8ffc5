// Shared helpers for the tests: they play the host, as the Unity player would, and build what a
// scene would hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SelbeRio.Interface;
using SelbeRio.Interface.Events;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Interface.Navigation;
using SelbeRio.Sound;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    public static class Host
    {
        /// <summary>Starts a fresh player in the named scene with a main camera and a temporary home folder;
        /// the program's singletons start over as in a new run.</summary>
        public static void Start(string scene = "Init")
        {
            string home = Path.Combine(Path.GetTempPath(), "program-tests-home");
            Environment.SetEnvironmentVariable("HOME", home);
            Application.root = Path.Combine(home, "unity");
            Debug.echo = false;
            Debug.Lines.Clear();
            Player.Reset(scene);
            SoundManager.reset();
            NavigationEventSystem.reset();
            ClearStatic(typeof(Navigator), "instance");
            MovieConfig.Consume();
            ActionList.chapters.Clear();
            ActionList.currentChapterIndex = -1;
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.transform.position = new Vector3(0, 0, -10);
            cam.AddComponent<Camera>();
        }

        /// <summary>The init scene's product config (saves in a fresh ProgramTests folder), and the settings
        /// GlobalInit hands on. The config is filled before its Awake, as a scene's fields are.</summary>
        public static ProductConfig Product(Action<ProductConfig> configure = null)
        {
            string saves = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify), "ProgramTests");
            if (Directory.Exists(saves)) Directory.Delete(saves, true);
            ClearStatic(typeof(SelbeRio.Interface.Data.SaveDataManager), "instance");
            var go = new GameObject("CONFIG");
            go.SetActive(false);
            ProductConfig product = go.AddComponent<ProductConfig>();
            product.PACKAGE_NAME = "ro.example.learning";
            product.SAVEFILE_FOLDER_NAME = "ProgramTests";
            product.SETTINGS_FILE_NAME = "settings";
            configure?.Invoke(product);
            go.SetActive(true);
            SelbeRio.Data.SettingsFactory.setSettingsReference(SelbeRio.Interface.Data.SaveDataManager.getInstance());
            return product;
        }

        /// <summary>Puts a program's stand-in folder (stubs/wmic, stubs/explorer) on the PATH.</summary>
        public static void OnPath(string stubFolder)
        {
            string root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root);
            string folder = Path.Combine(root, "stubs", stubFolder);
            string path = Environment.GetEnvironmentVariable("PATH");
            if (!path.Contains(folder)) Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
        }

        /// <summary>Sets a private static field (a singleton's instance) back to null.</summary>
        public static void ClearStatic(Type type, string field)
        {
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public).SetValue(null, null);
        }

        /// <summary>A blank clip of the given length, as an imported sound would be.</summary>
        public static AudioClip Clip(string name, float seconds = 0.5f)
        {
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }

        /// <summary>Clips named name0, name1 …</summary>
        public static AudioClip[] Clips(string name, int count, float seconds = 0.5f)
        {
            var clips = new AudioClip[count];
            for (int i = 0; i < count; i++) clips[i] = Clip(name + i, seconds);
            return clips;
        }

        /// <summary>An object with a blank sprite and a box collider, as a clickable piece of a scene.</summary>
        public static GameObject Sprite(string name, Vector3 position, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.position = position;
            go.AddComponent<SpriteRenderer>().sprite = new Sprite();
            go.AddComponent<BoxCollider2D>();
            return go;
        }

        /// <summary>An ObjectSequence whose states are children named 0 … states-1, each a sprite.</summary>
        public static ObjectSequence Sequence(string name, int states, Vector3 position = default(Vector3), Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.position = position;
            for (int i = 0; i < states; i++) Sprite(i.ToString(), position, go.transform);
            return go.AddComponent<ObjectSequence>();
        }

        /// <summary>A star effect prefab: its particles live for the given time, then it raises done.</summary>
        public static ParticleSystemCleaner Effect(float seconds = 0.5f)
        {
            GameObject prefab = Player.NewPrefab("StarsFX");
            ParticleSystem.MainModule main = prefab.AddComponent<ParticleSystem>().main;
            main.duration = seconds;
            main.startLifetime = 0f;
            return prefab.AddComponent<ParticleSystemCleaner>();
        }

        /// <summary>Clicks an object as a player would: the mouse over it, pressed and released.</summary>
        public static void ClickOn(GameObject go)
        {
            Player.Click(go.transform.position);
        }

        /// <summary>Chapter play lists as ProductConfig makes them; the chapter at index is the current one.</summary>
        public static void Chapter(int index, params InterfaceAction[] actions)
        {
            ActionList.chapters.Clear();
            for (int i = 0; i <= index; i++) ActionList.AddCapitol(new List<InterfaceAction>(actions));
            ActionList.currentChapterIndex = index;
        }

        /// <summary>Runs until the video player scene loads and returns the movie queued for it.</summary>
        public static string Outcome(float maxSeconds = 60f)
        {
            Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == "VideoPlayer", maxSeconds), "no movie was started");
            MovieConfig config = MovieConfig.Consume();
            return config == null ? null : config.targetMovie;
        }
    }
}
