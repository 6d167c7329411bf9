using UnityEngine;

// Sits beside a car light's LensFlare; the garage and the race set how bright its flare may get.
public class LensFlareSensor : MonoBehaviour
{
    public float maxBrightness;
}
