// Stand-in for UnityEngine's GameObject and Component (engine not available here).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// An object in a scene: a name, an active flag, a transform (always a RectTransform, as under a Canvas)
    /// and components. Awake/OnEnable run when it becomes active in hierarchy.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal string m_SceneName;
        private readonly Transform m_Transform;

        public GameObject(string name)
        {
            this.name = name;
            m_SceneName = EngineHost.SceneForNewObjects;
            // Every object gets a RectTransform here. In Unity, a GameObject made with new starts
            // with a plain Transform, and GetComponent<RectTransform>() gives null for it.
            m_Transform = new RectTransform();
            Attach(m_Transform);
            EngineHost.Register(this);
        }

        public Transform transform => m_Transform;
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.gameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return !m_Destroyed;
            }
        }

        public Scene scene => new Scene(m_Transform.root.gameObject.m_SceneName);

        public void SetActive(bool value)
        {
            // On a destroyed object this returns silently. Unity instead throws a
            // MissingReferenceException when a destroyed GameObject is used.
            if (m_Destroyed || m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            EngineHost.HierarchyChanged(this, was);
        }

        // ---- components ----

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineHost.Register(mb);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return m_Transform;
            }
            foreach (object attribute in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var rc = (RequireComponent)attribute;
                foreach (Type needed in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                EngineHost.AwakeAndEnable(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t && IsAlive(c))
                {
                    return t;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && IsAlive(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t && IsAlive(c))
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, list);
            var result = new T[list.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)(object)list[i];
            }
            return result;
        }

        private void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && IsAlive(c))
                {
                    list.Add(c);
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        /// <summary>An active object by name, or by a path "parent/child".</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.m_Transform;
                int i = parts.Length - 2;
                for (; i >= 0 && t.m_Parent != null && t.m_Parent.name == parts[i]; i--)
                {
                    t = t.m_Parent;
                }
                if (i < 0 && (!name.StartsWith("/") || t.m_Parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        // ---- destruction ----

        internal void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                EngineHost.Deactivate(this);
            }
            DestroyTree();
            m_Transform.UnlinkParent();
        }

        private void DestroyTree()
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    EngineHost.Destroyed(mb);
                }
                c.m_Destroyed = true;
            }
            m_Destroyed = true;
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
        }

        internal void DestroyComponentNow(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                EngineHost.Disable(mb);
                EngineHost.Destroyed(mb);
            }
            c.m_Destroyed = true;
            m_Components.Remove(c);
        }
    }

    /// <summary>
    /// Base of everything attached to a GameObject.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;

        public override string name
        {
            get => m_GameObject != null ? m_GameObject.name : base.name;
            set
            {
                if (m_GameObject != null)
                {
                    m_GameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }
}
