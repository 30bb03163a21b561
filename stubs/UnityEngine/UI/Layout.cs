// Stands in for Unity's UI layout: ScrollRect, LayoutGroup, GridLayoutGroup and LayoutElement.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public bool horizontal { get; set; } = true;

        public bool inertia { get; set; } = true;

        public Vector2 velocity { get; set; }

        public Scrollbar horizontalScrollbar { get; }

        public Scrollbar verticalScrollbar { get; }
    }

    public class LayoutElement : UIBehaviour
    {
        public float minHeight { get; set; } = -1;

        public float preferredWidth { get; set; } = -1;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public abstract float preferredWidth { get; }

        public abstract float preferredHeight { get; }

        // Children that take part in the layout: the active ones.
        protected int ChildCount()
        {
            int n = 0;
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i).gameObject.activeSelf) n++;
            return n;
        }
    }

    // Preferred size as Unity computes it (no padding): columns x cells plus spacing between them.
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);

        public Vector2 spacing { get; set; }

        public int constraintCount { get; set; } = 2;

        public override float preferredWidth
        {
            get
            {
                int columns = (int)System.Math.Ceiling(System.Math.Sqrt(ChildCount()));
                return (cellSize.x + spacing.x) * columns - spacing.x;
            }
        }

        public override float preferredHeight
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                float width = rt != null ? rt.rect.width : preferredWidth;
                int columns = System.Math.Max(1, (int)System.Math.Floor((width + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                int rows = (int)System.Math.Ceiling(ChildCount() / (float)columns);
                return (cellSize.y + spacing.y) * rows - spacing.y;
            }
        }
    }
}
