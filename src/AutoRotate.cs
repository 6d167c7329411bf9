/*
 * Spins the object about one of its local axes at angularSpeed degrees per second, in the editor
 * as well as in play mode because of ExecuteInEditMode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AutoRotate : MonoBehaviour
{
    public enum Axis
    {
        X,
        Y,
        Z
    }

    public Axis axis = Axis.Y;
    public float angularSpeed = 100.0f;

    void Update()
    {
        switch (axis)
        {
            case Axis.X:
                // Scaling by deltaTime keeps the turn rate frame-rate independent: at 100 and 0.02
                // s per frame, the object turns 2 degrees per frame.
                transform.Rotate(angularSpeed * Time.deltaTime, 0, 0);
                break;
            case Axis.Y:
                transform.Rotate(0, angularSpeed * Time.deltaTime, 0);
                break;
            case Axis.Z:
                transform.Rotate(0, 0, angularSpeed * Time.deltaTime);
                break;
        }
    }
}
