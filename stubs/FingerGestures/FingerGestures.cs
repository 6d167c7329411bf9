// Stands in for FingerGestures: the touch-gesture library (FingerGestures, Gesture, TapGesture, DragGesture,
// GestureRecognizer, TapRecognizer). The host feeds a touch with HostTap or HostDrag; when the global touch filter
// lets it through, a tap sends OnTap(TapGesture) to the objects of the enabled TapRecognizers and a drag sends
// OnDrag(DragGesture) to the objects of the enabled TBOrbits.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

    public enum SwipeDirection
    {
        Right,
        Left,
    }

    public static GlobalTouchFilterDelegate GlobalTouchFilter { get; set; }

    public static void HostTap(Vector2 position)
    {
        Raise<TapRecognizer>(position, "OnTap", new TapGesture());
    }

    public static void HostDrag(Vector2 position, Vector2 delta)
    {
        Raise<TBOrbit>(position, "OnDrag", new DragGesture(delta));
    }

    static void Raise<T>(Vector2 position, string message, Gesture gesture) where T : Behaviour
    {
        if (GlobalTouchFilter != null && !GlobalTouchFilter(0, position))
        {
            return;
        }
        List<T> receivers = new List<T>();
        foreach (GameObject root in Engine.RootObjects)
        {
            receivers.AddRange(root.transform.GetComponentsInChildren<T>());
        }
        foreach (T receiver in receivers)
        {
            if (receiver.enabled)
            {
                receiver.gameObject.SendMessage(message, gesture);
            }
        }
    }
}

public class Gesture
{
}

public class TapGesture : Gesture
{
}

public class DragGesture : Gesture
{
    public DragGesture(Vector2 deltaMove)
    {
        DeltaMove = deltaMove;
    }

    public Vector2 DeltaMove { get; private set; }
}

public class GestureRecognizer : MonoBehaviour
{
}

public class TapRecognizer : GestureRecognizer
{
}
