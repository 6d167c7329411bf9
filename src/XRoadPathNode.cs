using UnityEngine;

// A node of the track's path, facing along the race. disToEnd is the distance along the path to
// the finish (disToEndR the other way round); drift points tell AI cars to drift, drift-over points
// help a drift of DriftHelpDriftDir round by DriftHelpValue degrees a second.
public class XRoadPathNode : MonoBehaviour
{
    public int index;
    public XRoadPathNode[] prePoints;
    public XRoadPathNode[] nextPoints;
    public bool isCheckPoint;
    public bool isDriftPoint;
    public bool isDriftOverPoint;
    public float disToEnd;
    public float disToEndR;
    public SteerDirection DriftHelpDriftDir;
    public float DriftHelpValue;
}
