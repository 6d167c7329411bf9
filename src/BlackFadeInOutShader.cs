/*
 * Update does nothing until Init arms a fade, then moves alpha toward the end value each frame.
 * Other code reads alpha.
 */
using UnityEngine;
using System.Collections.Generic;

// Full-screen black overlay: alpha runs from one value to another, then the finished delegate runs
// once.
public class BlackFadeInOutShader : MonoBehaviour
{
    public float alpha;

    private Interpolator interpolator = new Interpolator();
    private List<EventDelegate> onFinished = new List<EventDelegate>();
    /// <summary>
    /// Starts true, so the overlay stays idle until Init.
    /// </summary>
    private bool isFinishedCalled = true;

    public void Init(float from, float to, float time)
    {
        interpolator.Init(from, to, time);
        alpha = from;
        isFinishedCalled = false;
    }

    public void SetOnFinished(EventDelegate del)
    {
        // Replaces any earlier finished delegate.
        EventDelegate.Set(onFinished, del);
    }

    void Update()
    {
        if (isFinishedCalled)
        {
            return;
        }
        interpolator.Update(Time.deltaTime);
        alpha = interpolator.Get();
        if (interpolator.IsCompleted())
        {
            // Set before the delegates run, so a delegate that calls Init starts a new fade that
            // is not stopped here.
            isFinishedCalled = true;
            EventDelegate.Execute(onFinished);
        }
    }
}
