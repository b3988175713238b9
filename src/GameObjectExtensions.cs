/*
 * Adds GameObject helpers. It tests for a prefab by the scene build index and finds world corners
 * from a RectTransform, or else from renderer or 2D collider bounds. It also builds a world
 * rectangle from those corners and checks whether the object is active in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public static class GameObjectExtensions
{
    public static bool IsPrefabRuntime(this GameObject gameObject)
    {
        // Any negative build index counts as a prefab.
        return gameObject.scene.buildIndex < 0;
    }

    public static Vector3[] GetWorldCorners(this GameObject gameObject)
    {
        var corners = new Vector3[4];

        var rectTransform = gameObject.GetComponent<RectTransform>();

        if (rectTransform)
        {
            // Both branches give the corners in the order bottom-left, top-left, top-right,
            // bottom-right.
            rectTransform.GetWorldCorners(corners);
        }
        else
        {
            var bounds = new Bounds();

            var renderer = gameObject.GetComponent<Renderer>();
            if (renderer)
            {
                bounds = renderer.bounds;
            }
            else
            {
                var colider = gameObject.GetComponent<Collider2D>();
                if (colider)
                {
                    bounds = colider.bounds;
                }
            }

            // With no RectTransform, Renderer or Collider2D, or with bounds equal to the default,
            // all four corners stay zero.
            if (bounds != default(Bounds))
            {
                // All four corners share bounds.max.z.
                corners[0] = new Vector3(bounds.min.x, bounds.min.y, bounds.max.z);
                corners[1] = new Vector3(bounds.min.x, bounds.max.y, bounds.max.z);
                corners[2] = new Vector3(bounds.max.x, bounds.max.y, bounds.max.z);
                corners[3] = new Vector3(bounds.max.x, bounds.min.y, bounds.max.z);
            }
        }

        return corners;
    }

    public static Rect GetWorldRect(this GameObject gameObject)
    {
        var corners = GetWorldCorners(gameObject);

        // For example, corners (1,2), (1,5) and (4,5) give Rect(1, 2, 3, 3).
        return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[1].x, corners[1].y - corners[0].y);
    }

    public static bool GetActive(this GameObject target)
    {
        // Returns false when any parent is inactive, even if the object itself is active.
        return target.activeInHierarchy;
    }
}
