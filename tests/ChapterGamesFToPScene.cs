// Scene pieces the chapter games Fishing to PlateSequence share beyond Host: prefabs and empty points.
using UnityEngine;

namespace Program.Tests
{
    static class ChapterGamesFToPScene
    {
        /// <summary>A prefab (outside the scene) with the component added to its root.</summary>
        public static T Prefab<T>(string name, System.Action<T> setup = null) where T : Component
        {
            T c = Player.NewPrefab(name).AddComponent<T>();
            if (setup != null) setup(c);
            return c;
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
