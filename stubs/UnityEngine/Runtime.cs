// Stand-in for the Unity engine: Debug, Application, PlayerPrefs, Resources, JsonUtility, settings,
// attributes and the small asset types (Sprite, Material, AudioClip ...). Nothing here draws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Every line logged, for the host to read.</summary>
        public static readonly List<string> Lines = new List<string>();
        public static bool echo = true;

        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            Lines.Add(line);
            if (echo) Console.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void Break() { }
    }

    public static class Application
    {
        /// <summary>The folder under which dataPath lies (UNITY_STUB_DATA, else a temporary folder).</summary>
        public static string root = Environment.GetEnvironmentVariable("UNITY_STUB_DATA") ?? Path.Combine(Path.GetTempPath(), "unity-stub");
        /// <summary>What the scripts asked the system to open or do, in order.</summary>
        public static readonly List<string> Requests = new List<string>();

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static string dataPath { get { return Path.Combine(root, "Data"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        /// <summary>
        /// Only records and logs the address in this stub. Unity opens it with the system's default
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { Requests.Add("OpenURL " + url); Debug.Log("[OpenURL] " + url); }

        /// <summary>
        /// Only records and logs the request here; play goes on. In a Unity player, Quit closes the
        /// application.
        /// </summary>
        public static void Quit() { Requests.Add("Quit"); Debug.Log("[Quit]"); }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>Art and sound are blank placeholders named by their path.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Any path gives a fresh placeholder of the asked type, named after the last path
            // segment. Unity returns null when no asset exists at the path.
            Object o;
            if (systemTypeInstance == typeof(AudioClip)) o = AudioClip.Create(path, 44100, 1, 44100, false);
            else if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(Sprite)) o = new Sprite();
            else o = (Object)Activator.CreateInstance(systemTypeInstance, true);
            o.name = Path.GetFileName(path);
            return o;
        }

        /// <summary>
        /// Does nothing in this stub. Unity frees the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Uses System.Text.Json with public fields included. Unity's JsonUtility reads public
        /// fields and private [SerializeField] fields but never properties. System.Text.Json also
        /// binds public properties and skips private fields, even ones marked [SerializeField].
        /// </summary>
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_Options); }
    }

    public static class QualitySettings
    {
        static int s_Level = 3;
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index) { s_Level = index; }
        /// <summary>
        /// The applyExpensiveChanges argument is ignored here. Unity uses it to decide whether to
        /// apply the costly parts of a level change.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public override string ToString() { return width + " x " + height; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        /// <summary>
        /// Width and height change at once, and the fullscreen flag is ignored. Unity applies a
        /// resolution switch when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum CursorMode { Auto = 0 }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class WWW
    {
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture { public static Texture2D whiteTexture { get; } = new Texture2D { width = 4, height = 4 }; }

    public class Sprite : Object
    {
        public Rect rect = new Rect(0, 0, 100, 100);
        public float pixelsPerUnit = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        /// <summary>
        /// The texture and pivot are dropped; only the rect and pixelsPerUnit are kept. Unity's
        /// Sprite.Create keeps the texture and pivot in the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit }; }
    }

    public class Font : Object { }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Copies only the shader and color. Floats set with SetFloat on the source are not carried
        /// over, whereas Unity's copy constructor copies every property.
        /// </summary>
        public Material(Material source) { shader = source.shader; color = source.color; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>Linear between the keys (the stand-in ignores tangents).</summary>
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
            return keys[keys.Length - 1].value;
        }

    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }

    // ---- Android bridge: only referenced by dead code on the desktop player ----
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw new PlatformNotSupportedException("Android Java is not available on the desktop player"); }
        protected AndroidJavaObject() { }
        public T Call<T>(string methodName, params object[] args) { throw new PlatformNotSupportedException(); }
        public T CallStatic<T>(string methodName, params object[] args) { throw new PlatformNotSupportedException(); }
        public T Get<T>(string fieldName) { throw new PlatformNotSupportedException(); }
        public T GetStatic<T>(string fieldName) { throw new PlatformNotSupportedException(); }
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNIHelper
    {
        public static ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array) { throw new PlatformNotSupportedException(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        static Scene s_Active = new Scene("Init");

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return s_Active; }

        /// <summary>The scene loads at the start of the next frame, as in the player.</summary>
        public static void LoadScene(string sceneName) { Player.RequestScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Player.RequestScene(sceneName); }

        internal static void SetActive(string name)
        {
            s_Active = new Scene(name);
        }

        internal static void RaiseLoaded() { sceneLoaded?.Invoke(s_Active, LoadSceneMode.Single); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0 }

    public static class Analytics
    {
        /// <summary>The events sent, in order.</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // Only records the event and always answers Ok. Unity sends it to its Analytics
            // service and can return other results.
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace TMPro
{
    /// <summary>Marker: the scripts import TextMeshPro's namespace but use nothing from it.</summary>
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
    }
}
