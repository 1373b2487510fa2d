// Stand-in for the Unity UI Extensions' UILineRenderer (package not available here; nothing is drawn).
namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// A polyline through Points, in the object's local space.
    /// </summary>
    public class UILineRenderer : MaskableGraphic
    {
        [SerializeField] private Vector2[] m_Points = new Vector2[0];

        public Vector2[] Points
        {
            get { return m_Points; }
            set { m_Points = value ?? new Vector2[0]; }
        }

        /// <summary>
        /// The point at fraction t (0..1, clamped) of the line's length: for points (0,0), (10,0), (10,10),
        /// t 0.75 gives (10,5). No points give (0,0).
        /// </summary>
        public Vector2 GetPositionAlongLine(float t)
        {
            if (m_Points.Length == 0)
            {
                return Vector2.zero;
            }
            float total = 0f;
            for (int i = 1; i < m_Points.Length; i++)
            {
                total += Vector2.Distance(m_Points[i - 1], m_Points[i]);
            }
            float left = Mathf.Clamp01(t) * total;
            for (int i = 1; i < m_Points.Length; i++)
            {
                float segment = Vector2.Distance(m_Points[i - 1], m_Points[i]);
                if (segment > 0f && left <= segment)
                {
                    return Vector2.Lerp(m_Points[i - 1], m_Points[i], left / segment);
                }
                left -= segment;
            }
            return m_Points[m_Points.Length - 1];
        }
    }
}
