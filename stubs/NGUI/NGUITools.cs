// Stands in for NGUI's NGUITools: the helper that switches an interface object on or off.
using UnityEngine;

public static class NGUITools
{
    // Switching an object on also switches on its children when none of them is on (as
    // SetActiveRecursively(false) leaves them), and theirs in the same way.
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
        if (!state)
        {
            return;
        }
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                return;
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            SetActive(t.GetChild(i).gameObject, true);
        }
    }
}
