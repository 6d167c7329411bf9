/*
 * Data for one decal: an index, a part count, and parallel position and Euler-angle arrays.
 */
using UnityEngine;

public class DecalData
{
    public int DecalIndex;
    public int DecalPartNumbers;
    public Vector3[] DecalPositions;
    public Vector3[] DecalEulars;
}
