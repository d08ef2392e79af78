// Stand-in for the EasyTouch input plug-in: turns the host's finger (in world units) into drag events. The
// object picked at the finger's start, the active one whose BoxCollider2D holds the point, is kept for the
// whole drag.
using System;
using UnityEngine;

public class Gesture
{
    public int fingerIndex;
    public GameObject pickedObject;
    public Vector2 startPosition;
    public Vector2 position;

    /// <summary>The touch in world units, on the plane that lies z units in front of the camera.</summary>
    public Vector3 GetTouchToWorldPoint(float z) { return new Vector3(position.x, position.y, Camera.main.transform.position.z + z); }

    /// <summary>Degrees from the drag's start: 0 to the right, 90 up, negative below.</summary>
    public float GetSwipeOrDragAngle()
    {
        return (float)(Math.Atan2(position.y - startPosition.y, position.x - startPosition.x) * 180.0 / Math.PI);
    }
}

public static class EasyTouch
{
    public delegate void DragStartHandler(Gesture gesture);

    public delegate void DragHandler(Gesture gesture);

    public delegate void DragEndHandler(Gesture gesture);

    public static event DragStartHandler On_DragStart;

    public static event DragHandler On_Drag;

    public static event DragEndHandler On_DragEnd;

    static Gesture current;

    /// <summary>Host side: the finger goes down at a world point and the drag starts there.</summary>
    public static void FingerDown(Vector2 point)
    {
        GameObject picked = null;
        foreach (BoxCollider2D box in UnityEngine.Object.FindObjectsOfType<BoxCollider2D>())
            if (box.enabled && box.OverlapPoint(point))
                picked = box.gameObject;
        current = new Gesture { fingerIndex = 0, pickedObject = picked, startPosition = point, position = point };
        if (On_DragStart != null)
            On_DragStart(current);
    }

    /// <summary>Host side: the finger moves to a world point.</summary>
    public static void FingerMove(Vector2 point)
    {
        current.position = point;
        if (On_Drag != null)
            On_Drag(current);
    }

    /// <summary>Host side: the finger comes up.</summary>
    public static void FingerUp()
    {
        if (On_DragEnd != null)
            On_DragEnd(current);
        current = null;
    }
}
