using UnityEngine;

// A value that runs from one number to another over a time, advanced by Update.
public class Interpolator
{
    public enum EaseType
    {
        Linear
    }

    private float from;
    private float to;
    private float time;
    private float elapsed;

    // Linear is the only ease there is.
    public static Interpolator CREATE(EaseType type, float from, float to, float time)
    {
        Interpolator interpolator = new Interpolator();
        interpolator.Init(from, to, time);
        return interpolator;
    }

    public void Init(float from, float to, float time)
    {
        this.from = from;
        this.to = to;
        this.time = time;
        elapsed = 0;
    }

    public void Update(float deltaTime)
    {
        elapsed = Mathf.Min(elapsed + deltaTime, time);
    }

    public float Get()
    {
        return Mathf.Lerp(from, to, elapsed / time);
    }

    public bool IsCompleted()
    {
        return elapsed >= time;
    }

    public void SetToEnd()
    {
        elapsed = time;
    }
}
