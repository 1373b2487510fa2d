// Stand-in for UnityEngine's Object: fake null, Instantiate (tree cloning with link remapping), Destroy and
// FindObjectOfType (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and converts to false.
    /// </summary>
    public class Object
    {
        internal bool m_Destroyed;
        private string m_Name = "";

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value ?? "";
        }

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => IsAlive(o);

        public override bool Equals(object other) => other is Object o ? this == o : (other == null && !IsAlive(this));

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // ---- Instantiate ----

        /// <summary>A copy of original: a whole object tree (for a GameObject or a component of one), else an asset.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (!IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                // An asset (the game copies materials): its copy constructor.
                var copy = (T)Activator.CreateInstance(original.GetType(), original);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(sourceRoot, null, map);
            root.name = sourceRoot.name + "(Clone)";
            root.transform.position = sourceRoot.transform.position;
            root.transform.rotation = sourceRoot.transform.rotation;

            // Components are created first, then their fields copied with links into the tree remapped.
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component src && !(src is Transform))
                {
                    CloneHelper.CopyFields(src, (Component)pair.Value, map);
                }
            }
            root.SetActive(sourceRoot.activeSelf); // Awake/OnEnable of the copy, if it is active in hierarchy
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.m_ActiveSelf = parent != null && src.activeSelf; // the root stays inactive until the copy is complete
            map[src] = go;
            map[src.transform] = go.transform;
            src.transform.CopyValuesTo(go.transform);
            if (parent != null)
            {
                go.transform.LinkParent(parent, -1);
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || !IsAlive(c))
                {
                    continue;
                }
                Component copy = (Component)CloneHelper.CreateInstance(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_Children.ToArray())
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsAlive(obj))
            {
                EngineHost.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyNow();
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                c.gameObject.DestroyComponentNow(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsAlive(go))
            {
                go.transform.root.gameObject.m_SceneName = EngineHost.DontDestroyScene;
            }
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go.activeInHierarchy)
                {
                    // Only components are searched, so FindObjectsOfType<GameObject>() gives an
                    // empty array here. Unity instead returns the active GameObjects.
                    foreach (Component c in go.m_Components)
                    {
                        if (c is T t && IsAlive(c))
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }
    }

    /// <summary>
    /// Field copying for Instantiate, following Unity's serialization: game scripts copy public and
    /// [SerializeField] fields of serializable types; the engine stand-ins copy all their fields.
    /// Links into the copied tree are pointed at the copies; UnityEvents start empty.
    /// </summary>
    internal static class CloneHelper
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>();
        private static readonly object Skip = new object();

        internal static object CreateInstance(Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        private static bool IsStub(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
            {
                if (t.Namespace == "UnityEngine.Events" && t.Name.StartsWith("UnityEvent"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The fields Unity would serialize for this type (all fields for the engine's own types).</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out FieldInfo[] cached))
                {
                    return cached;
                }
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                    && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsNotSerialized && !IsStub(t))
                        {
                            continue;
                        }
                        if (IsStub(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        {
                            list.Add(f);
                        }
                    }
                }
                return s_Fields[type] = list.ToArray();
            }
        }

        /// <summary>Whether Unity's serializer keeps values of this type.</summary>
        internal static bool IsSerializable(Type t)
        {
            lock (s_Serializable)
            {
                if (s_Serializable.TryGetValue(t, out bool known))
                {
                    return known;
                }
                bool ok;
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                {
                    ok = true;
                }
                else if (t.IsArray)
                {
                    ok = t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    ok = IsSerializable(t.GetGenericArguments()[0]);
                }
                else if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer)
                {
                    ok = false;
                }
                else
                {
                    ok = t.IsSerializable && !(t.Namespace ?? "").StartsWith("System");
                }
                return s_Serializable[t] = ok;
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            if (src is Behaviour b)
            {
                ((Behaviour)dst).m_Enabled = b.m_Enabled;
            }
            CopyFields(src, dst, map, 0);
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object value = Map(f.GetValue(src), map, depth);
                if (!ReferenceEquals(value, Skip))
                {
                    f.SetValue(dst, value);
                }
            }
        }

        private static object Map(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                // A null field stays null in the copy. Unity's serializer has no null for fields
                // of [Serializable] plain classes, so Unity's Instantiate gives such a field a new
                // default instance.
                return null;
            }
            Type t = value.GetType();
            if (value is Object o)
            {
                return map.TryGetValue(o, out object copy) ? copy : o;
            }
            if (t.IsValueType || value is string)
            {
                return value;
            }
            // A UnityEvent is never copied, so the clone keeps whatever listeners its own
            // constructor made. Unity serializes a UnityEvent's persistent listeners and so copies
            // them to the clone.
            if (IsUnityEvent(t) || depth > 10 || !IsSerializable(t))
            {
                return Skip; // keeps what the copy's constructor made
            }
            if (value is Array array)
            {
                Type element = t.GetElementType();
                Array result = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object v = Map(array.GetValue(i), map, depth + 1);
                    result.SetValue(ReferenceEquals(v, Skip) ? null : v, i);
                }
                return result;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList result = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    object v = Map(item, map, depth + 1);
                    result.Add(ReferenceEquals(v, Skip) ? null : v);
                }
                return result;
            }
            object clone = CreateInstance(t);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}
