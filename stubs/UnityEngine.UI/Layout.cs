// Stand-in for UnityEngine.UI's layout components and ToggleGroup (engine not available here; nothing is laid out).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Base of the layout groups; only their settings are kept.
    /// </summary>
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    /// <summary>
    /// Lays out children in a row.
    /// </summary>
    public class HorizontalLayoutGroup : LayoutGroup
    {
    }

    /// <summary>
    /// Lays out children in a column.
    /// </summary>
    public class VerticalLayoutGroup : LayoutGroup
    {
    }

    /// <summary>
    /// Lays out children in a grid of cells.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
        }

        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = Vector2.zero;
        public Constraint constraint = Constraint.Flexible;
        public int constraintCount = 2;
    }

    /// <summary>
    /// Sizes its object to its content.
    /// </summary>
    public class ContentSizeFitter : UIBehaviour
    {
    }

    /// <summary>
    /// Groups toggles so only one is on.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
    }
}
