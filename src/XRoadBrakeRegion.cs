using UnityEngine;

// A trigger on the brake layer: AI cars inside it brake down to maxSpeedKPH.
public class XRoadBrakeRegion : MonoBehaviour
{
    public float maxSpeedKPH;
}
