// Stand-in for the Unity engine (UnityEngine.UI): layout components; nothing is placed, preferred sizes are worked out from the children.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>-1 means not set.</summary>
    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1f;
        public float minHeight { get; set; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; } = TextAnchor.UpperLeft;

        public abstract float preferredWidth { get; }
        public abstract float preferredHeight { get; }

        /// <summary>The active children, which the group lays out.</summary>
        protected List<Transform> LayoutChildren()
        {
            var list = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                // Any active child Transform counts here, while Unity lays out only RectTransform
                // children, so in this stub a child without a RectTransform still takes a grid
                // cell and a share of the spacing.
                if (child.gameObject.activeInHierarchy)
                    list.Add(child);
            }
            return list;
        }

        /// <summary>A child's preferred size on an axis (0 = width): its LayoutElement, else its own group or text, else its current size.</summary>
        protected static float ChildPreferred(Transform child, int axis)
        {
            var element = child.GetComponent<LayoutElement>();
            if (element != null && element.enabled)
            {
                float min = axis == 0 ? element.minWidth : element.minHeight;
                float preferred = axis == 0 ? element.preferredWidth : element.preferredHeight;
                // In this stub a LayoutElement with either value set decides alone, so giving only
                // a min returns that min. Unity takes min and preferred separately from the
                // highest-priority source that sets each, so a Text's larger preferred size would
                // still win there.
                if (min >= 0f || preferred >= 0f)
                    return Math.Max(min, preferred);
            }
            var group = child.GetComponent<LayoutGroup>();
            if (group != null && group.enabled)
                return axis == 0 ? group.preferredWidth : group.preferredHeight;
            var text = child.GetComponent<Text>();
            if (text != null && text.enabled)
                return axis == 0 ? text.preferredWidth : text.preferredHeight;
            var rect = child as RectTransform;
            return rect == null ? 0f : axis == 0 ? rect.rect.width : rect.rect.height;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;

        /// <summary>Children stack along the group's axis and take the widest across it.</summary>
        protected float Preferred(int axis, bool isVertical)
        {
            var children = LayoutChildren();
            bool along = (axis == 1) == isVertical;
            float size = 0f;
            foreach (var child in children)
            {
                float childSize = ChildPreferred(child, axis);
                size = along ? size + childSize : Math.Max(size, childSize);
            }
            if (along && children.Count > 1)
                size += spacing * (children.Count - 1);
            return size + (axis == 0 ? padding.left + padding.right : padding.top + padding.bottom);
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth => Preferred(0, false);
        public override float preferredHeight => Preferred(1, false);
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth => Preferred(0, true);
        public override float preferredHeight => Preferred(1, true);
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; } = Constraint.Flexible;
        public int constraintCount { get; set; } = 2;

        public override float preferredWidth
        {
            get
            {
                int count = LayoutChildren().Count;
                int columns = constraint == Constraint.FixedColumnCount ? constraintCount
                    : constraint == Constraint.FixedRowCount ? (int)Math.Ceiling(count / (float)constraintCount - 0.001f)
                    : (int)Math.Ceiling(Math.Sqrt(count));
                return padding.left + padding.right + (cellSize.x + spacing.x) * columns - spacing.x;
            }
        }

        /// <summary>With a flexible constraint the rows follow from how many cells fit the current width.</summary>
        public override float preferredHeight
        {
            get
            {
                int count = LayoutChildren().Count;
                int rows;
                if (constraint == Constraint.FixedColumnCount)
                    rows = (int)Math.Ceiling(count / (float)constraintCount - 0.001f);
                else if (constraint == Constraint.FixedRowCount)
                    rows = constraintCount;
                else
                {
                    float width = transform is RectTransform rect ? rect.rect.width : 0f;
                    int perRow = Math.Max(1, (int)Math.Floor((width - padding.left - padding.right + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                    rows = (int)Math.Ceiling(count / (float)perRow);
                }
                return padding.top + padding.bottom + (cellSize.y + spacing.y) * rows - spacing.y;
            }
        }
    }
}
