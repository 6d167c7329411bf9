/*
 * Logs each probe position of the assigned LightProbeGroup, one line per probe, without changing
 * them.
 */
using UnityEngine;

public class LightProbeAutoAdd : MonoBehaviour {

    public LightProbeGroup lpg;

    public void GenerateLightProbePos()
    {
        for (int i = 0; i < lpg.probePositions.Length; i++)
        {
            Debug.Log(lpg.probePositions[i]);
        }
    } 
}
