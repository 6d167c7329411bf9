using UnityEngine;

// One control of a car (a steer, brake or gas input): pressed while held, and inputValue, which
// runs from 0 to 1 in 1/riseSpeed seconds while pressed and back to 0 when released.
public class XInput : MonoBehaviour
{
    public bool pressed;
    public float inputValue;
    public float riseSpeed = 4f;

    void Update()
    {
        inputValue = Mathf.Clamp01(inputValue + (pressed ? riseSpeed : -riseSpeed) * Time.deltaTime);
    }

    public void ClearValue()
    {
        pressed = false;
        inputValue = 0;
    }
}
