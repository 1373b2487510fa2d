using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Helpers for the scene builders: objects holding the game's real components, and the links a scene
/// file would hold. Fill creates any still-empty link as a child object named after its field, so a
/// builder only names what can't be inferred (array sizes, prefabs, shared links, scene values).
/// </summary>
public static class SceneKit
{
    const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Assembly GameAssembly = typeof(GeneralLoginHolder).Assembly;

    /// <summary>An inactive root object; call Activate when it is built so Awake/OnEnable run.</summary>
    public static GameObject Root(string name)
    {
        var go = NewObject(name, null);
        go.SetActive(false);
        return go;
    }

    public static void Activate(GameObject root)
    {
        root.SetActive(true);
    }

    public static GameObject Child(GameObject parent, string name)
    {
        return NewObject(name, parent.transform);
    }

    /// <summary>
    /// A child object holding a new T, its links filled but those of the skip types (e.g. Button
    /// for an item that is only shown).
    /// </summary>
    public static T Add<T>(GameObject parent, string name, params Type[] skip) where T : Component
    {
        var c = Child(parent, name).AddComponent<T>();
        Fill(c, 3, skip);
        return c;
    }

    static GameObject NewObject(string name, Transform parent)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>
    /// A prefab: a template object kept under the root's hidden (inactive) "prefabs" holder, so it
    /// never wakes itself, while its copies (Instantiate) come out active.
    /// </summary>
    public static T Prefab<T>(GameObject root, string name, params Type[] skip) where T : Component
    {
        return Add<T>(Prefabs(root), name, skip);
    }

    /// <summary>The root's hidden holder of prefabs, made on first use.</summary>
    public static GameObject Prefabs(GameObject root)
    {
        Transform holder = root.transform.Find("prefabs");
        if (holder == null)
        {
            holder = Child(root, "prefabs").transform;
            holder.gameObject.SetActive(false);
        }
        return holder.gameObject;
    }

    /// <summary>
    /// Creates n children of parent (default: the owner's object) named field0.. with a T each
    /// (filled as Add does), and stores them in the owner's array or List field.
    /// </summary>
    public static T[] Array<T>(Component owner, string field, int n, GameObject parent = null, params Type[] skip) where T : Component
    {
        var items = new T[n];
        for (int i = 0; i < n; i++)
        {
            items[i] = Add<T>(parent ?? owner.gameObject, field + i, skip);
        }
        Set(owner, field, items);
        return items;
    }

    /// <summary>Sets a field (public or private, also of a base class); arrays convert to Lists where needed.</summary>
    public static void Set(object target, string field, object value)
    {
        FieldInfo f = FindField(target.GetType(), field);
        if (value is System.Array a && !f.FieldType.IsArray)
        {
            var list = (IList)Activator.CreateInstance(f.FieldType);
            foreach (object o in a)
            {
                list.Add(o);
            }
            value = list;
        }
        else if (value is System.Array b && f.FieldType != value.GetType())
        {
            var typed = System.Array.CreateInstance(f.FieldType.GetElementType(), b.Length);
            System.Array.Copy(b, typed, b.Length);
            value = typed;
        }
        f.SetValue(target, value);
    }

    public static T Get<T>(object target, string field)
    {
        return (T)FindField(target.GetType(), field).GetValue(target);
    }

    static FieldInfo FindField(Type t, string field)
    {
        for (; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, InstanceFields);
            if (f != null)
            {
                return f;
            }
        }
        throw new ArgumentException("no field " + field);
    }

    /// <summary>Moves the objects of the child fields under the object of the parent field.</summary>
    public static void Nest(object owner, string parentField, params string[] childFields)
    {
        Transform parent = ObjectOf(Get<object>(owner, parentField)).transform;
        foreach (string c in childFields)
        {
            ObjectOf(Get<object>(owner, c)).transform.SetParent(parent, false);
        }
    }

    static GameObject ObjectOf(object link)
    {
        return link is GameObject go ? go : ((Component)link).gameObject;
    }

    /// <summary>
    /// Creates every still-empty serialized link of a game component as a child named after its
    /// field: GameObject links get a child object, Transform links a RectTransform child, component
    /// links a child with that component (filled in turn, up to depth). Arrays and Lists start
    /// empty, strings "", [Serializable] plain classes new. Fields named *prefab* and the skip types
    /// stay empty: prefabs are named by the builder.
    /// </summary>
    public static void Fill(Component c, int depth = 3, params Type[] skip)
    {
        FillFields(c, c.gameObject, depth, skip);
    }

    static void FillFields(object target, GameObject holder, int depth, Type[] skip)
    {
        for (Type t = target.GetType(); t != null && t.Assembly == GameAssembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(InstanceFields))
            {
                bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false);
                if (!serialized || f.IsInitOnly || f.IsLiteral)
                {
                    continue;
                }
                object cur = f.GetValue(target);
                if (cur is UnityEngine.Object uo ? uo != null : cur != null)
                {
                    if (IsPlainSerializable(f.FieldType) && f.FieldType.Assembly == GameAssembly && depth > 0)
                    {
                        FillFields(cur, holder, depth - 1, skip);
                    }
                    continue;
                }
                if (System.Array.IndexOf(skip, f.FieldType) >= 0 || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    continue;
                }
                object v = Make(f.FieldType, f.Name, holder, depth, skip);
                if (v != null)
                {
                    f.SetValue(target, v);
                }
            }
        }
    }

    static object Make(Type type, string name, GameObject holder, int depth, Type[] skip)
    {
        if (type == typeof(string))
        {
            return "";
        }
        if (type.IsArray)
        {
            return System.Array.CreateInstance(type.GetElementType(), 0);
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            return Activator.CreateInstance(type);
        }
        if (depth <= 0)
        {
            return null;
        }
        if (type == typeof(GameObject))
        {
            return Child(holder, name);
        }
        if (type == typeof(Transform) || type == typeof(RectTransform))
        {
            return Child(holder, name).transform;
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            if (type.IsAbstract || type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type == typeof(Component))
            {
                return null;
            }
            Component c = Child(holder, name).AddComponent(type);
            if (type.Assembly == GameAssembly)
            {
                FillFields(c, c.gameObject, depth - 1, skip);
            }
            return c;
        }
        if (IsPlainSerializable(type))
        {
            object o = Activator.CreateInstance(type);
            if (type.Assembly == GameAssembly)
            {
                FillFields(o, holder, depth - 1, skip);
            }
            return o;
        }
        return null;
    }

    static bool IsPlainSerializable(Type type)
    {
        return type.IsClass && !type.IsAbstract && !typeof(UnityEngine.Object).IsAssignableFrom(type)
            && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null
            && (type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace?.StartsWith("UnityEngine") == true);
    }
}
