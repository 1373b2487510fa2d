// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic and VertexHelper (engine not available here; nothing is drawn).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A UI element with a colour; its mesh is built into a VertexHelper but never drawn.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>
        /// The last mesh built by UpdateGeometry.
        /// </summary>
        public VertexHelper mesh { get; private set; }

        /// <summary>
        /// Builds the mesh again through OnPopulateMesh.
        /// </summary>
        protected virtual void UpdateGeometry()
        {
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            mesh = vh;
        }

        /// <summary>
        /// The default mesh: one quad over the rect, in this graphic's colour.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            RectTransform rt = transform as RectTransform;
            Rect r = rt != null ? rt.rect : new Rect(0, 0, 0, 0);
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    /// <summary>
    /// A Graphic that a Mask could clip.
    /// </summary>
    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>
    /// Vertices and triangle indices of a UI mesh.
    /// </summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> verts = new List<UIVertex>();
        private readonly List<int> indices = new List<int>();

        public int currentVertCount
        {
            get { return verts.Count; }
        }

        public void Clear()
        {
            verts.Clear();
            indices.Clear();
        }

        public void AddVert(Vector3 position, Color color, Vector2 uv0)
        {
            UIVertex v = new UIVertex();
            v.position = position;
            v.color = color;
            v.uv0 = uv0;
            verts.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }

        /// <summary>
        /// Adds vertices and the triangles that index them (indices relative to the added list).
        /// </summary>
        public void AddUIVertexStream(List<UIVertex> vertices, List<int> triangleIndices)
        {
            int start = verts.Count;
            verts.AddRange(vertices);
            foreach (int i in triangleIndices)
            {
                indices.Add(start + i);
            }
        }

        /// <summary>
        /// Writes one vertex per triangle corner (three per triangle) into stream.
        /// </summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices)
            {
                stream.Add(verts[i]);
            }
        }
    }
}
