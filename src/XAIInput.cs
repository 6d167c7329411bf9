using UnityEngine;

// The steering of an AI car: while pressed, inputValue is the target the AI sets (-1 left to 1
// right); otherwise 0.
public class XAIInput : MonoBehaviour
{
    public bool pressed;
    public float target;
    public float inputValue;

    void Update()
    {
        inputValue = pressed ? target : 0;
    }
}
