using UnityEngine;

// An on-screen steer or brake button: a touch held on it presses the XInput beside it, which the
// player's car reads.
[RequireComponent(typeof(XInput))]
public class XButton : MonoBehaviour
{
    void OnPress(bool isPressed)
    {
        GetComponent<XInput>().pressed = isPressed;
    }
}
