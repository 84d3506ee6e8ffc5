// Stand-in for the Unity engine: Instantiate. Clones a whole hierarchy with the field values the engine
// serializes, points references into the cloned hierarchy at the copies, then wakes the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            GameObject root = CopyHierarchy(source, map);
            root.m_Name = source.m_Name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);

            Transform t = root.m_Transform;
            Transform st = source.m_Transform;
            t.localScale = st.localScale;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent == null)
            {
                t.localPosition = st.position;
                t.localRotation = st.rotation;
            }
            else
            {
                t.localPosition = st.localPosition;
                t.localRotation = st.localRotation;
            }
            foreach (var pair in map) if (pair.Value is Behaviour b) Player.ComponentAdded(b);
            return map[original];
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.m_Name = original.m_Name + "(Clone)";
            return copy;
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.m_Name) { layer = source.layer, tag = source.tag };
            go.m_Active = source.m_Active;
            if (source.m_Transform is RectTransform) go.AddComponent<RectTransform>();
            map[source] = go;
            map[source.m_Transform] = go.m_Transform;
            go.m_Transform.localPosition = source.m_Transform.localPosition;
            go.m_Transform.localRotation = source.m_Transform.localRotation;
            go.m_Transform.localScale = source.m_Transform.localScale;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.m_Transform.m_Children)
            {
                GameObject childCopy = CopyHierarchy(child.m_GameObject, map);
                childCopy.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        /// <summary>The fields the engine serializes: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType))
                        list.Add(f);
            return s_Fields[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
            return Element(t);
        }

        static bool Element(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || t.IsSerializable;
            return t.IsSerializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericTypeDefinition;
        }

        /// <summary>A new instance through its parameterless constructor, or without one when it has none.</summary>
        static object New(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>
        /// Values are copied straight from field to field and no serialization callbacks run;
        /// Unity's Instantiate calls OnBeforeSerialize and OnAfterDeserialize on objects that
        /// implement ISerializationCallbackReceiver.
        /// </summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map));
        }

        static object Copy(object value, Type type, Dictionary<Object, Object> map)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                var o = value as Object;
                if (ReferenceEquals(o, null)) return null;
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (type == typeof(string)) return value ?? "";
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type.IsArray)
            {
                Type e = type.GetElementType();
                var src = value as Array;
                Array arr = Array.CreateInstance(e, src?.Length ?? 0);
                for (int i = 0; i < arr.Length; i++) arr.SetValue(Copy(src.GetValue(i), e, map), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                if (value is IList src) foreach (object item in src) list.Add(Copy(item, e, map));
                return list;
            }
            if (value == null) return New(type);
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly) return value;
            // The copy takes the runtime type of the value, so a subclass instance keeps its type
            // and its own fields; without [SerializeReference], Unity's serializer rebuilds such a
            // field as its declared type.
            object copy = New(value.GetType());
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
