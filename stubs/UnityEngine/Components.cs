// Stand-in for the Unity engine: built-in components (renderers keep their state but draw nothing,
// orthographic Camera, 2D colliders with point picking, trigger and collision messages, Rigidbody2D, audio timing).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] Material m_SharedMaterial;
        Material m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public Material sharedMaterial { get { return m_SharedMaterial ?? (m_SharedMaterial = new Material(Shader.Find("Sprites/Default"))); } set { m_SharedMaterial = value; m_Material = null; } }
        public Material material { get { return m_Material ?? (m_Material = new Material(sharedMaterial)); } set { m_Material = value; } }
        /// <summary>
        /// A zero-size box at the transform position, whatever the renderer holds; Unity's
        /// Renderer.bounds encloses the rendered geometry in world space.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    /// <summary>
    /// Only None is defined; Unity also has VisibleInsideMask and VisibleOutsideMask.
    /// </summary>
    public enum SpriteMaskInteraction { None = 0 }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX;
        [SerializeField] SpriteMaskInteraction m_MaskInteraction;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public bool flipX { get { return m_FlipX; } set { m_FlipX = value; } }
        public SpriteMaskInteraction maskInteraction { get { return m_MaskInteraction; } set { m_MaskInteraction = value; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 size = m_Sprite != null ? m_Sprite.bounds.size : Vector3.zero;
                // Centred on the transform position and sized by the sprite scaled by lossyScale,
                // ignoring rotation and the sprite's pivot; Unity's bounds enclose the rotated
                // sprite around its actual centre.
                return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, value); } }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
    }

    public class MeshRenderer : Renderer { }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] Color m_Color = Color.white;
        public string text { get { return m_Text; } set { m_Text = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] int m_SortingOrder;
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
    }

    public class Camera : Behaviour
    {
        [SerializeField] public float orthographicSize = 5f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Treats the camera as unrotated, looking along +z over the full screen, so screen offsets
        /// from the centre map straight onto world x and y; Unity's version follows the camera's
        /// rotation and viewport rect.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            float h = orthographicSize;
            return new Vector3(p.x + (position.x / Screen.width - 0.5f) * 2f * h * aspect,
                               p.y + (position.y / Screen.height - 0.5f) * 2f * h,
                               p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            float h = orthographicSize;
            return new Vector3(((position.x - p.x) / (2f * h * aspect) + 0.5f) * Screen.width,
                               ((position.y - p.y) / (2f * h) + 0.5f) * Screen.height,
                               position.z - p.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f)), transform.forward);
        }
    }

    // ---- 2D physics ----

    public class Collider2D : Behaviour
    {
        [SerializeField] public bool isTrigger;
        [SerializeField] public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        /// <summary>True when the world point lies inside the collider.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return ContainsLocal(new Vector2(local.x - offset.x, local.y - offset.y));
        }

        internal virtual bool ContainsLocal(Vector2 p) { return false; }

        internal virtual IEnumerable<Vector2> LocalCorners() { yield break; }

        public Bounds bounds
        {
            get
            {
                var corners = LocalCorners().Select(c => transform.TransformPoint(new Vector3(c.x + offset.x, c.y + offset.y, 0f))).ToList();
                if (corners.Count == 0) return new Bounds(transform.position, Vector3.zero);
                var b = new Bounds(corners[0], Vector3.zero);
                foreach (Vector3 c in corners) b.Encapsulate(c);
                return b;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] public Vector2 size = Vector2.one;
        internal override bool ContainsLocal(Vector2 p) { return Mathf.Abs(p.x) <= size.x / 2f && Mathf.Abs(p.y) <= size.y / 2f; }
        internal override IEnumerable<Vector2> LocalCorners()
        {
            float x = size.x / 2f, y = size.y / 2f;
            return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] public float radius = 0.5f;
        /// <summary>
        /// The point is tested in the collider's local space, so a non-uniform scale stretches the
        /// circle into an ellipse; Unity keeps a CircleCollider2D round and scales its radius by
        /// the larger of the x and y scales.
        /// </summary>
        internal override bool ContainsLocal(Vector2 p) { return p.sqrMagnitude <= radius * radius; }
        internal override IEnumerable<Vector2> LocalCorners()
        {
            return new[] { new Vector2(-radius, -radius), new Vector2(radius, -radius), new Vector2(radius, radius), new Vector2(-radius, radius) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override bool ContainsLocal(Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i], b = points[j];
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }

        internal override IEnumerable<Vector2> LocalCorners() { return points; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Live() { return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled); }

        /// <summary>Casts a ray in the XY plane; a zero direction tests the point itself. Nearest hit first, then the one nearest the camera.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            if (direction.sqrMagnitude < 1e-12f) return OverlapHit(origin);
            Vector2 d = direction.normalized;
            // Samples points 0.01 units apart and never looks past 100 units, so the reported
            // distance and point are those of the first sample inside a collider; Unity's Raycast
            // finds the exact crossing on the collider's edge over the full distance.
            float step = 0.01f, max = Mathf.Min(distance, 100f);
            for (float t = 0; t <= max; t += step)
            {
                RaycastHit2D hit = OverlapHit(origin + d * t);
                if (hit.collider != null) { hit.distance = t; return hit; }
            }
            return new RaycastHit2D();
        }

        static RaycastHit2D OverlapHit(Vector2 point)
        {
            Collider2D best = Live().Where(c => c.OverlapPoint(point)).OrderBy(c => c.transform.position.z).FirstOrDefault();
            return new RaycastHit2D { collider = best, point = point };
        }

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapHit(point).collider; }

        public static Collider2D[] OverlapPointAll(Vector2 point) { return Live().Where(c => c.OverlapPoint(point)).ToArray(); }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>()) rb.Simulate(dt);
        }

        /// <summary>OnTriggerEnter2D/Exit2D to both sides of each pair of overlapping colliders of which one is a trigger and one has a Rigidbody2D;
        /// OnCollisionEnter2D/Exit2D when neither is a trigger.</summary>
        internal static void SendTriggers()
        {
            Collider2D[] all = Live().ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    // Contact is judged from axis-aligned bounds, so a circle or a rotated box can
                    // report contact at its corners; Unity's 2D physics tests the actual shapes.
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(key);
                    if (!s_Touching.Contains(key)) Notify(key, key.Item1.isTrigger || key.Item2.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
                }
            foreach (var gone in s_Touching.Where(p => !now.Contains(p)).ToArray())
                if (gone.Item1 && gone.Item2) Notify(gone, gone.Item1.isTrigger || gone.Item2.isTrigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        static void Notify((Collider2D, Collider2D) pair, string message)
        {
            bool collision = message.StartsWith("OnCollision");
            foreach (MonoBehaviour mb in pair.Item1.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) Player.Send(mb, message, collision ? new Collision2D(pair.Item2) : (object)pair.Item2);
            foreach (MonoBehaviour mb in pair.Item2.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) Player.Send(mb, message, collision ? new Collision2D(pair.Item1) : (object)pair.Item1);
        }
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] public bool isKinematic;
        [SerializeField] public float gravityScale = 1f;
        [SerializeField] public float mass = 1f;
        [SerializeField] public Vector2 velocity;
        bool m_HasTarget;
        float m_TargetRotation;

        /// <summary>
        /// Read back from eulerAngles, so it always lies between 0 and 360, and a body set to -30
        /// reads 330; Unity's Rigidbody2D.rotation keeps the unwrapped angle.
        /// </summary>
        public float rotation { get { return transform.eulerAngles.z; } set { transform.rotation = Quaternion.Euler(0f, 0f, value); } }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }

        public void AddForce(Vector2 force)
        {
            if (isKinematic) return;
            velocity += force / mass * Time.fixedDeltaTime;
        }

        /// <summary>The rotation is reached at the next physics step.</summary>
        public void MoveRotation(float angle) { m_HasTarget = true; m_TargetRotation = angle; }

        internal void Simulate(float dt)
        {
            if (m_HasTarget) { rotation = m_TargetRotation; m_HasTarget = false; }
            if (isKinematic) return;
            velocity += Physics2D.gravity * gravityScale * dt;
            position += velocity * dt;
        }
    }

    // ---- audio ----

    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length;
        public float length { get { return m_Length; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> s_Playing = new List<AudioSource>();
        [SerializeField] public AudioClip clip;
        [SerializeField] public float volume = 1f;
        [SerializeField] public bool loop;
        [SerializeField] public float pitch = 1f;
        [SerializeField] public AudioMixerGroup outputAudioMixerGroup;
        bool m_Playing;
        float m_Time;

        public bool isPlaying { get { return m_Playing && !m_Destroyed; } }
        public float time { get { return m_Time; } set { m_Time = value; } }

        public void Play()
        {
            if (clip == null) return;
            if (!isPlaying && m_Time >= clip.length) m_Time = 0f;
            m_Playing = true;
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
        }

        public void Pause() { m_Playing = false; }

        public void Stop() { m_Playing = false; m_Time = 0f; }

        /// <summary>Advances every playing source; a clip that reaches its end stops unless it loops.</summary>
        internal static void Advance(float dt)
        {
            foreach (AudioSource s in s_Playing.ToArray())
            {
                if (!s.isPlaying || s.clip == null) { s_Playing.Remove(s); continue; }
                if (!s.isActiveAndEnabled) continue;
                s.m_Time += dt * s.pitch;
                if (s.m_Time < s.clip.length) continue;
                if (s.loop && s.clip.length > 0) s.m_Time %= s.clip.length;
                else { s.m_Time = s.clip.length; s.m_Playing = false; s_Playing.Remove(s); }
            }
        }
    }

    // ---- animation ----

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Length;
        public float length { get { return m_Length; } }
        /// <summary>
        /// Matches only the exact stored name; Unity's IsName also accepts the layer-qualified
        /// path, such as "Base Layer.Idle".
        /// </summary>
        public bool IsName(string name) { return m_Name == name; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The length of each state's clip; a state with no clip lasts one second.</summary>
        [SerializeField] public List<float> stateLengths = new List<float>();
        [SerializeField] public List<string> stateNames = new List<string>();
        string m_State = "";

        public void Play(string stateName) { Play(stateName, -1); }

        /// <summary>
        /// The layer is ignored and any name is accepted, even one that matches no state, which
        /// then reports a length of one second; Unity's Animator warns that the state could not be
        /// found and keeps its current state.
        /// </summary>
        public void Play(string stateName, int layer) { m_State = stateName; }

        /// <summary>Evaluates the animator at once; here Play already takes effect when called.</summary>
        public void Update(float deltaTime) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            int i = stateNames.IndexOf(m_State);
            return new AnimatorStateInfo { m_Name = m_State, m_Length = i >= 0 && i < stateLengths.Count ? stateLengths[i] : 1f };
        }
    }
}
