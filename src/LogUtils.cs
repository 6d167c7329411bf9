/*
 * Passes any message on to the Unity console as a warning.
 */
using UnityEngine;

public static class LogUtils
{
    public static void w(object message)
    {
        Debug.LogWarning(message);
    }
}
