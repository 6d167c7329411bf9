using UnityEngine;

// The race camera on the player's car (target). Rear follows behind at a distance that eases to
// distanceIdeal (the car sets it by its speed and nitro), Bumper sits on the front bumper, Front
// follows from higher and farther back.
public class XCarCamera : MonoBehaviour
{
    public Camera uiCamera3D;
    public Transform target;
    public CameraMode mode;
    public float distanceInit = 6f;
    public float distanceIdeal = 6f;
    public float height = 2.5f;
    public float followSpeed = 3f;

    private float distance = 6f;

    public void ResetInitDistance()
    {
        distance = distanceIdeal = distanceInit;
    }

    void LateUpdate()
    {
        distance = Mathf.Lerp(distance, distanceIdeal, followSpeed * Time.deltaTime);
        Vector3 ahead = new Vector3(target.forward.x, 0, target.forward.z).normalized;
        switch (mode)
        {
            case CameraMode.Rear:
                transform.position = target.position - ahead * distance + Vector3.up * height;
                break;
            case CameraMode.Bumper:
                transform.position = target.position + ahead * 2 + Vector3.up;
                break;
            case CameraMode.Front:
                transform.position = target.position - ahead * distance * 2 + Vector3.up * height * 2;
                break;
        }
        transform.LookAt(target.position + ahead * 10 + Vector3.up);
    }
}
