// Stand-in for the Unity engine: the player's frame loop (simulated time), messages, coroutines,
// Invoke, deferred Destroy, scene loading and mouse input. The host (a test or example/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        public const float FrameTime = 1f / 60f;

        internal static Action<float> TweenUpdate;
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string s_PendingScene;
        static AsyncOperation s_PendingOp;

        internal static int frame;
        internal static double time;
        internal static bool s_EndOfFrame;

        /// <summary>Exceptions thrown by the scripts' messages and coroutines (the engine logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double at;
            public float repeat;
        }

        /// <summary>Destroys everything and starts again at time 0 in the named scene.</summary>
        public static void Reset(string sceneName = "Init")
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components) c.m_Destroyed = true;
            }
            GameObject.s_All.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_PendingScene = null;
            s_PendingOp = null;
            Exceptions.Clear();
            frame = 0;
            time = 0;
            Input.Reset();
            TweenUpdate = null;
            ResetHook?.Invoke();
            SceneManager.SetActive(sceneName);
        }

        /// <summary>Other stand-ins (tweens) clear their state here.</summary>
        internal static Action ResetHook;

        /// <summary>A prefab: an object that stays out of the scene (no messages, not found) until instantiated.</summary>
        public static GameObject NewPrefab(string name) { return new GameObject(name, true); }

        /// <summary>Runs one frame of 1/60 s, or of the given length (a slow frame, a hitch).</summary>
        public static void Step(float seconds = FrameTime)
        {
            frame++;
            time += seconds;
            // Time.deltaTime gets the whole length of the step, however long. Unity caps deltaTime
            // at Time.maximumDeltaTime (a third of a second by default), so a long hitch here
            // yields a larger deltaTime than the engine would give.
            Time.s_DeltaTime = seconds;
            if (s_PendingScene != null) LoadPendingScene();
            RunStarts();
            // Physics is simulated here before the FixedUpdate messages. Unity calls FixedUpdate
            // on the scripts first and then runs its physics step.
            Physics2D.Simulate(seconds);
            // FixedUpdate is sent exactly once per Step, whatever its length. Unity calls it once
            // for each whole fixedDeltaTime that fits into the elapsed time, so a frame may get
            // none or several calls.
            foreach (Behaviour b in Snapshot()) if (b.m_Started && b.isActiveAndEnabled) Send(b, "FixedUpdate");
            Physics2D.SendTriggers();
            foreach (Behaviour b in Snapshot()) if (b.m_Started && b.isActiveAndEnabled) Send(b, "Update");
            RunInvokes();
            ResumeCoroutines(false);
            AudioSource.Advance(seconds);
            Video.VideoPlayer.Advance(seconds);
            TweenUpdate?.Invoke(seconds);
            foreach (Behaviour b in Snapshot()) if (b.m_Started && b.isActiveAndEnabled) Send(b, "LateUpdate");
            s_EndOfFrame = true;
            ResumeCoroutines(true);
            s_EndOfFrame = false;
            RunDestroys();
            Input.EndFrame();
        }

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Step(); }

        public static void RunFor(float seconds)
        {
            double end = time + seconds - FrameTime / 2;
            while (time < end) Step();
        }

        /// <summary>Runs frames until the condition holds; false if it did not within maxSeconds.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f)
        {
            double end = time + maxSeconds;
            while (!condition())
            {
                if (time >= end) return false;
                Step();
            }
            return true;
        }

        static Behaviour[] Snapshot() { return s_Behaviours.ToArray(); }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (Behaviour b in Snapshot())
                {
                    if (b.m_Started || !b.m_Awoken || !b.isActiveAndEnabled) continue;
                    b.m_Started = true;
                    any = true;
                    object r = Send(b, "Start");
                    if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
                }
                if (!any) break;
            }
        }

        internal static MethodInfo FindMessage(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }

        /// <summary>Sends a message the way the engine does: by name, private and inherited too; exceptions are logged.</summary>
        internal static object Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour)) return null;
            MethodInfo m = FindMessage(c.GetType(), message, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b)
            {
                s_Behaviours.Add(b);
                if (c.m_GameObject.InScene && c.m_GameObject.activeInHierarchy) Wake(b);
            }
        }

        static void Wake(Behaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
            }
            if (b.m_Enabled && !b.m_OnEnableCalled && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
            {
                b.m_OnEnableCalled = true;
                Send(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = false;
                Send(b, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.m_GameObject.InScene || !b.m_GameObject.activeInHierarchy) return;
            if (b.m_Enabled) Wake(b);
            else Sleep(b);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (!go.InScene) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is Behaviour b) || c.m_Destroyed) continue;
                if (active) Wake(b);
                else
                {
                    Sleep(b);
                    if (b is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_Active) ActivationChanged(child.m_GameObject, active);
        }

        internal static void InSceneChanged(GameObject go)
        {
            if (go.InScene && go.activeInHierarchy) ActivationChanged(go, true);
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, time + delay));
        }

        static void RunDestroys()
        {
            var due = s_Destroys.Where(d => d.Value <= time + 1e-6).ToList();
            s_Destroys.RemoveAll(d => d.Value <= time + 1e-6);
            foreach (var d in due) if (!d.Key.m_Destroyed) DestroyNow(d.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyNow(child.m_GameObject);
                foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
                go.m_Destroyed = true;
                if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                GameObject.s_All.Remove(go);
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.m_GameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is Behaviour b)
            {
                Sleep(b);
                if (b is MonoBehaviour mb) StopCoroutines(mb);
                if (b.m_Awoken) Send(b, "OnDestroy");
                s_Behaviours.Remove(b);
                s_Invokes.RemoveAll(i => ReferenceEquals(i.target, b));
            }
            c.m_Destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.m_GameObject.activeInHierarchy || owner.m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Root = routine };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_Coroutines.Where(c => c.m_Owner == owner && c.m_Root == routine).ToArray()) StopCoroutine(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Coroutines.Where(c => ReferenceEquals(c.m_Owner, owner)).ToArray()) StopCoroutine(c);
        }

        static void Advance(Coroutine c)
        {
            c.m_Running = true;
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    StopCoroutine(c);
                    break;
                }
                if (c.m_Done) break;
                if (!more)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0) { StopCoroutine(c); break; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Waiting = y;
                c.m_YieldFrame = s_EndOfFrame && y is WaitForEndOfFrame ? frame + 1 : frame;
                if (y is WaitForSeconds w) c.m_ResumeAt = time + w.m_Seconds;
                break;
            }
            c.m_Running = false;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_Running) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { StopCoroutine(c); continue; }
                object y = c.m_Waiting;
                if (endOfFrame)
                {
                    if (y is WaitForEndOfFrame && frame >= c.m_YieldFrame) Advance(c);
                    continue;
                }
                if (y is WaitForEndOfFrame || frame <= c.m_YieldFrame) continue;
                if (y is WaitForSeconds && time + 1e-6 < c.m_ResumeAt) continue;
                if (y is YieldInstruction yi && yi.KeepWaiting) continue;
                Advance(c);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            s_Invokes.Add(new Invocation { target = target, method = method, at = time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_Invokes.RemoveAll(i => ReferenceEquals(i.target, target) && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.OrderBy(i => i.at).ToArray())
            {
                if (!s_Invokes.Contains(i) || i.at > time + 1e-6) continue;
                if (i.repeat > 0) i.at += i.repeat;
                else s_Invokes.Remove(i);
                if (i.target.m_Destroyed) { s_Invokes.Remove(i); continue; }
                Send(i.target, i.method);
            }
        }

        // ---- scenes ----

        internal static AsyncOperation RequestScene(string name)
        {
            s_PendingScene = name;
            s_PendingOp = new AsyncOperation();
            return s_PendingOp;
        }

        static void LoadPendingScene()
        {
            string name = s_PendingScene;
            AsyncOperation op = s_PendingOp;
            s_PendingScene = null;
            s_PendingOp = null;
            foreach (GameObject go in GameObject.s_All.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy && !go.m_Asset) DestroyNow(go);
            SceneManager.SetActive(name);
            Debug.Log("[scene] " + name);
            SceneManager.RaiseLoaded();
            op.Finish();
        }

        // ---- input helpers for the host ----

        /// <summary>Moves the mouse to the screen point over a world position.</summary>
        public static void MoveMouseTo(Vector3 worldPosition)
        {
            Camera cam = Camera.main;
            Input.mousePosition = cam != null ? cam.WorldToScreenPoint(worldPosition) : worldPosition;
        }

        /// <summary>Presses and releases the left button over a world position, a frame each.</summary>
        public static void Click(Vector3 worldPosition)
        {
            MoveMouseTo(worldPosition);
            Input.Press(0);
            Step();
            Input.Release(0);
            Step();
        }
    }

    public static class Time
    {
        internal static float s_DeltaTime = Player.FrameTime;
        public static float deltaTime { get { return s_DeltaTime; } }
        /// <summary>
        /// Fixed at 1/60 s and read-only in this stub. In Unity, fixedDeltaTime defaults to 0.02 s
        /// and scripts can set it.
        /// </summary>
        public static float fixedDeltaTime { get { return Player.FrameTime; } }
        public static float time { get { return (float)Player.time; } }
    }

    public static class Input
    {
        static readonly bool[] s_Held = new bool[3];
        static readonly int[] s_Down = new int[3];
        static readonly int[] s_Up = new int[3];

        /// <summary>
        /// Settable so the host can move the mouse. In Unity, Input.mousePosition is read-only and
        /// follows the real pointer.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>The host presses a mouse button; GetMouseButtonDown reports it during the next frame.</summary>
        public static void Press(int button) { s_Held[button] = true; s_Down[button] = Player.frame + 1; }

        public static void Release(int button) { s_Held[button] = false; s_Up[button] = Player.frame + 1; }

        public static bool GetMouseButtonDown(int button) { return s_Down[button] == Player.frame; }
        public static bool GetMouseButtonUp(int button) { return s_Up[button] == Player.frame; }

        internal static void Reset()
        {
            for (int i = 0; i < 3; i++) { s_Held[i] = false; s_Down[i] = -1; s_Up[i] = -1; }
            mousePosition = Vector3.zero;
        }

        internal static void EndFrame() { }
    }
}
