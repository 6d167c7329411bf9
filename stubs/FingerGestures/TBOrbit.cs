// Stands in for the FingerGestures toolbox orbit camera (TBOrbit), with the Init() the project added: Init takes
// the camera's pose as it is and fixes the point it looks at, midway between min and max distance; a horizontal
// drag then turns the camera around that point.
using UnityEngine;

public class TBOrbit : MonoBehaviour
{
    public float minDistance = 1f;
    public float maxDistance = 30f;
    public float yawSensitivity = 80f;
    Vector3 pivot;
    float distance;
    float yaw;
    float pitch;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        distance = (minDistance + maxDistance) * 0.5f;
        pivot = transform.position + transform.forward * distance;
        yaw = transform.eulerAngles.y;
        pitch = transform.eulerAngles.x;
    }

    void OnDrag(DragGesture gesture)
    {
        yaw += gesture.DeltaMove.x * yawSensitivity * 0.02f;
        transform.eulerAngles = new Vector3(pitch, yaw, 0f);
        transform.position = pivot - transform.forward * distance;
    }
}
