/*
 * Logs the angle and axis of the rotation that takes Vector3.right onto Vector3.forward, which
 * comes out as 90 degrees about the negative Y axis.
 */
using UnityEngine;

public class QuaternionTest : MonoBehaviour {

    public void Test()
    {
        Vector3 input = Vector3.forward;

        input = Vector3.right;
        Quaternion rotation = Quaternion.FromToRotation(input, Vector3.forward);

        Vector3 axis;
        float angle;
        rotation.ToAngleAxis(out angle, out axis);

        Debug.Log(angle + " " + axis);
    }
}
