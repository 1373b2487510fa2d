// Stand-in for UnityEngine's Transform and RectTransform (engine not available here).
// World values compose position, rotation and scale along the parents; nothing is drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Place of an object in the hierarchy: parent, ordered children, local position/rotation/scale.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Inverse(m_Parent.rotation) * value;
        }

        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        /// <summary>
        /// Scales the point by lossyScale before rotating it, so a rotated child of a non-uniformly
        /// scaled parent differs from Unity's matrix product. For example, with parent scale
        /// (2,1,1), a child turned 90° about z and point (1,0,0), this gives (0,2,0) but Unity
        /// gives (0,1,0).
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;
        private static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        // ---- hierarchy ----

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent)
            {
                return;
            }
            for (Transform t = parent; t != null; t = t.m_Parent)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot parent " + name + " under its own child.");
                    return;
                }
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            UnlinkParent();
            LinkParent(parent, -1);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineHost.HierarchyChanged(gameObject, was);
        }

        /// <summary>Links to a parent without any activation messages.</summary>
        internal void LinkParent(Transform parent, int index)
        {
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Insert(index < 0 ? parent.m_Children.Count : index, this);
            }
        }

        /// <summary>Leaves the parent; the object stays in the scene of its old root.</summary>
        internal void UnlinkParent()
        {
            if (m_Parent != null)
            {
                gameObject.m_SceneName = root.gameObject.m_SceneName;
                m_Parent.m_Children.Remove(this);
                m_Parent = null;
            }
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetSiblingIndex(int index)
        {
            // A transform with no parent is left where it is here, whereas Unity reorders a root
            // object among its scene's roots.
            if (m_Parent != null)
            {
                List<Transform> siblings = m_Parent.m_Children;
                siblings.Remove(this);
                siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
            }
        }

        /// <summary>A child (including inactive ones) by name or by a path "child/grandchild".</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        internal virtual void CopyValuesTo(Transform other)
        {
            other.m_LocalPosition = m_LocalPosition;
            other.m_LocalRotation = m_LocalRotation;
            other.m_LocalScale = m_LocalScale;
        }
    }

    /// <summary>
    /// A UI transform: rectangle values on top of Transform. anchoredPosition is the local position's x and y
    /// (as with anchors together at the parent's pivot); the rect is sizeDelta around the pivot.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// The size here comes from sizeDelta alone. Unity adds the parent's size times anchorMax
        /// minus anchorMin, so stretched anchors give a different rect there.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        internal override void CopyValuesTo(Transform other)
        {
            base.CopyValuesTo(other);
            if (other is RectTransform r)
            {
                r.sizeDelta = sizeDelta;
                r.anchorMin = anchorMin;
                r.anchorMax = anchorMax;
                r.pivot = pivot;
            }
        }
    }
}
