// Shared helpers for the tests: they play the host, as the Unity player would, and build what a
// scene would hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SelbeRio.GameUtil;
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
            ClearStatic(typeof(SoundManager), "OnSoundManagerCreated");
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

        /// <summary>Puts the explorer.exe stand-in on the PATH with a log of its own; the function returned
        /// waits for the stand-in's report and gives what it was asked to open.</summary>
        public static Func<string> Explorer()
        {
            OnPath("explorer");
            string log = Path.Combine(Path.GetTempPath(), "program-tests-explorer-" + Guid.NewGuid().ToString("N") + ".log");
            Environment.SetEnvironmentVariable("EXPLORER_LOG", log);
            return () =>
            {
                Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(log) && File.ReadAllText(log).EndsWith("\n"), 5000));
                return File.ReadAllText(log).Trim();
            };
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

        /// <summary>Starts the chapter game scene "cap{chapter}game{level}" as the chapter's play list opens it:
        /// the game action followed by its NONE placeholder.</summary>
        public static void ChapterGame(int chapter, int level)
        {
            string scene = "cap" + chapter + "game" + level;
            Start(scene);
            Chapter(chapter - 1, new InterfaceAction(ActionType.PLAYLIST, scene), new InterfaceAction(ActionType.NONE, ""));
        }

        /// <summary>Starts a workbook game scene, named as the workbook names it: "c{caiet}cap{chapter}caiet{caiet}game{game}".</summary>
        public static void CaietGame(int caiet, int chapter, int game)
        {
            Start("c" + caiet + "cap" + chapter + "caiet" + caiet + "game" + game);
        }

        /// <summary>A game's controller on its own object named after its type; its fields are set before its Start runs.</summary>
        public static T Controller<T>() where T : Component
        {
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        /// <summary>Adds a component whose fields are set before its Awake, as a scene's saved values are:
        /// the object is inactive meanwhile, then as active as it was.</summary>
        public static T Make<T>(GameObject go, Action<T> setup = null) where T : Component
        {
            bool active = go.activeSelf;
            go.SetActive(false);
            T c = go.AddComponent<T>();
            setup?.Invoke(c);
            go.SetActive(active);
            return c;
        }

        /// <summary>Adds a component to a new object, optionally under a parent, whose fields are set before its Awake.</summary>
        public static T Make<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return Make(go, setup);
        }

        /// <summary>A life counter with one heart per life (it counts them as it wakes); the hearts have no
        /// collider, so they take no clicks or contacts.</summary>
        public static LifeHUD Lives(int hearts)
        {
            return Make<LifeHUD>("LifeHUD", hud =>
            {
                hud.hearts = new SpriteRenderer[hearts];
                for (int i = 0; i < hearts; i++)
                {
                    hud.hearts[i] = new GameObject("heart" + i).AddComponent<SpriteRenderer>();
                    hud.hearts[i].transform.SetParent(hud.transform, false);
                }
            });
        }

        /// <summary>An ObjectSequence that is clicked as a whole (a collider on its own object).</summary>
        public static ObjectSequence Clickable(string name, int states, Vector3 position, Transform parent = null)
        {
            ObjectSequence seq = Sequence(name, states, position, parent);
            seq.gameObject.AddComponent<BoxCollider2D>();
            return seq;
        }

        /// <summary>A prefab ObjectSequence (outside the scene until instantiated) whose states are sprites with the given names.</summary>
        public static ObjectSequence PrefabSequence(string name, params string[] states)
        {
            GameObject prefab = Player.NewPrefab(name);
            foreach (string state in states)
            {
                var child = new GameObject(state);
                child.transform.SetParent(prefab.transform, false);
                child.AddComponent<SpriteRenderer>().sprite = new Sprite();
            }
            return prefab.AddComponent<ObjectSequence>();
        }

        /// <summary>A prefab ObjectSequence whose states are sprites named 0 … states-1.</summary>
        public static ObjectSequence PrefabSequence(string name, int states)
        {
            return PrefabSequence(name, Enumerable.Range(0, states).Select(i => i.ToString()).ToArray());
        }

        /// <summary>Sets a field by name, [SerializeField] private ones (of base classes too) as well.</summary>
        public static void Set(object target, string field, object value)
        {
            Field(target, field).SetValue(target, value);
        }

        /// <summary>Reads a field by name, private ones too: a game's state, to answer it as the child would.</summary>
        public static T Get<T>(object target, string field)
        {
            return (T)Field(target, field).GetValue(target);
        }

        static FieldInfo Field(object target, string field)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return f;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Runs frames until the condition holds, failing the test when it never does.</summary>
        public static void Until(Func<bool> condition, float maxSeconds = 20f)
        {
            Assert.True(Player.RunUntil(condition, maxSeconds), "the game did not get there");
        }

        /// <summary>Runs frames until a fade's value is 0.03 to 0.06 short of its end, then one frame of 0.1 s
        /// (a hitch, as a slow machine has) that carries it past the end.</summary>
        public static void HitchNear(Func<float> fade, float end)
        {
            Until(() => Math.Abs(fade() - end) > 0.03f && Math.Abs(fade() - end) < 0.06f, 10f);
            Player.Step(0.1f);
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
