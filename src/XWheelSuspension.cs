using UnityEngine;

// A wheel's suspension: each physics step a ray from the wheel centre down to the road or terrain
// tells whether the wheel touches the ground.
public class XWheelSuspension : MonoBehaviour
{
    public bool isRearWheel;
    public bool isTouchGround;
    public float rayLength = 0.6f;

    void FixedUpdate()
    {
        RaycastHit hit;
        isTouchGround = Physics.Raycast(transform.position, -transform.up, out hit, rayLength, 1 << Var.LAYER_Road | 1 << Var.LAYER_Terrain);
    }
}
