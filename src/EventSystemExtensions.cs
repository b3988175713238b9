/*
 * Checks whether touches are over UI objects, either any current touch or the touch at a given
 * index, by passing each touch's finger id to the EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class EventSystemExtensions
{
    public static bool IsPointerOverGameObjectCP(this EventSystem eventSystem)
    {
        // With no touches the loop never runs and the result is false; mouse input is not checked.
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (eventSystem.IsPointerOverGameObject(Input.touches[i].fingerId))
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsPointerOverGameObjectCP(this EventSystem eventSystem, int pointerIndex)
    {
        // For example, with 2 touches index 1 is checked and index 2 returns false.
        return (pointerIndex <= Input.touchCount - 1) ? eventSystem.IsPointerOverGameObject(Input.touches[pointerIndex].fingerId) : false;
    }
}
