// Stands in for NGUI's SpringPanel: springs a panel's local position to a target (faster with more strength),
// then disables itself and runs onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;
    public EventDelegate.Callback onFinished;

    void Update()
    {
        Vector3 pos = Vector3.Lerp(transform.localPosition, target, 1f - (float)System.Math.Exp(-strength * Engine.FrameTime));
        if ((pos - target).sqrMagnitude < 0.0001f)
        {
            transform.localPosition = target;
            enabled = false;
            if (onFinished != null)
            {
                onFinished();
            }
            return;
        }
        transform.localPosition = pos;
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel spring = go.GetComponent<SpringPanel>();
        if (spring == null)
        {
            spring = go.AddComponent<SpringPanel>();
        }
        spring.target = pos;
        spring.strength = strength;
        spring.enabled = true;
        return spring;
    }
}
