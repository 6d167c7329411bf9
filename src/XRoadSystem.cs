using UnityEngine;

// The track: the path nodes that cars follow, linked by prePoints and nextPoints, each facing along
// the race. On Awake each node gets its index and its distance along the path to StartNode, the
// finish (disToEnd going round with nextPoints, disToEndR going round with prePoints), and
// TotalDistance the length of one lap. A lap counts after minCheckPoints / 2 check points.
public class XRoadSystem : MonoBehaviour
{
    public XRoadPathNode[] pathNodes;
    public XRoadPathNode StartNode;
    public bool antiClockwise;
    public int minCheckPoints;
    // Taken away when a car first crosses the finish line.
    public GameObject BlockWall;

    [HideInInspector]
    public int pathNodesLength;
    [HideInInspector]
    public float TotalDistance;

    void Awake()
    {
        pathNodesLength = pathNodes.Length;
        for (int i = 0; i < pathNodesLength; i++)
        {
            pathNodes[i].index = i;
        }
        TotalDistance = 0;
        for (XRoadPathNode node = StartNode.prePoints[0]; node != StartNode; node = node.prePoints[0])
        {
            TotalDistance += Vector3.Distance(node.transform.position, node.nextPoints[0].transform.position);
            node.disToEnd = TotalDistance;
        }
        float distance = 0;
        for (XRoadPathNode node = StartNode.nextPoints[0]; node != StartNode; node = node.nextPoints[0])
        {
            distance += Vector3.Distance(node.transform.position, node.prePoints[0].transform.position);
            node.disToEndR = distance;
        }
    }

    public int GetNearestPathNode(Vector3 position)
    {
        int nearest = 0;
        for (int i = 1; i < pathNodesLength; i++)
        {
            if ((pathNodes[i].transform.position - position).sqrMagnitude < (pathNodes[nearest].transform.position - position).sqrMagnitude)
            {
                nearest = i;
            }
        }
        return nearest;
    }

    // The nearest node not yet passed: the nearest node, or its next one once the position is past it.
    public int GetNearestTargetPathNode(Vector3 position)
    {
        XRoadPathNode node = pathNodes[GetNearestPathNode(position)];
        if (Vector3.Dot(position - node.transform.position, node.transform.forward) > 0)
        {
            return node.nextPoints[0].index;
        }
        return node.index;
    }

    public int GetNextIndex(int index)
    {
        return pathNodes[index].nextPoints[0].index;
    }

    // Where the path branches, the next node that lies most straight ahead.
    public int GetNextIndex(int index, Vector3 forward, Vector3 position)
    {
        XRoadPathNode best = pathNodes[index].nextPoints[0];
        foreach (XRoadPathNode next in pathNodes[index].nextPoints)
        {
            if (Vector3.Angle(forward, next.transform.position - position) < Vector3.Angle(forward, best.transform.position - position))
            {
                best = next;
            }
        }
        return best.index;
    }

    // Puts the car back on the path, halfway from the node before the one it heads for to that node.
    public void SetResetPositionNew(XCarController car)
    {
        car.currentTargetIndex = GetNearestTargetPathNode(car.transform.position);
        XRoadPathNode target = pathNodes[car.currentTargetIndex];
        car.transform.position = Vector3.Lerp(target.prePoints[0].transform.position, target.transform.position, 0.5f);
    }

    public void DisableBlockWall()
    {
        BlockWall.SetActive(false);
    }

    // The corners of the ground the path covers, seen from above: least x with greatest z, and
    // greatest x with least z.
    public Vector3 GetLeftUpperPos()
    {
        Vector3 corner = pathNodes[0].transform.position;
        foreach (XRoadPathNode node in pathNodes)
        {
            corner = new Vector3(Mathf.Min(corner.x, node.transform.position.x), 0, Mathf.Max(corner.z, node.transform.position.z));
        }
        return corner;
    }

    public Vector3 GetRightDownPos()
    {
        Vector3 corner = pathNodes[0].transform.position;
        foreach (XRoadPathNode node in pathNodes)
        {
            corner = new Vector3(Mathf.Max(corner.x, node.transform.position.x), 0, Mathf.Min(corner.z, node.transform.position.z));
        }
        return corner;
    }
}
