// Stands in for NGUI's tweens: UITweener and TweenPosition, TweenRotation, TweenScale, TweenAlpha. An enabled tween
// moves its target from 'from' to 'to' over 'duration' seconds as frames pass, then disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float factor;

    public void ResetToBeginning()
    {
        factor = 0f;
        Sample(0f);
    }

    public void PlayForward()
    {
        enabled = true;
    }

    void Update()
    {
        // Time only moves forward here, along a straight line, and the tween plays once. NGUI's
        // tweens also pass the factor through their animationCurve and can loop or ping-pong.
        factor = Mathf.Clamp01(factor + (ignoreTimeScale ? Engine.FrameTime : Time.deltaTime) / duration);
        Sample(factor);
        if (factor >= 1f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected abstract void Sample(float t);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float t)
    {
        transform.localPosition = Vector3.Lerp(from, to, t);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 from, Vector3 to)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>();
        if (tween == null)
        {
            tween = go.AddComponent<TweenPosition>();
        }
        tween.duration = duration;
        tween.from = from;
        tween.to = to;
        tween.ResetToBeginning();
        tween.PlayForward();
        return tween;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float t)
    {
        transform.localEulerAngles = Vector3.Lerp(from, to, t);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float t)
    {
        transform.localScale = Vector3.Lerp(from, to, t);
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float t)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null)
        {
            rect.alpha = Mathf.Lerp(from, to, t);
        }
    }
}
