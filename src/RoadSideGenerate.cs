/*
 * Builds wall objects along edges of a road mesh. GenerateRoadSide splits the mesh into triangles,
 * and for each triangle with exactly two vertices whose normals lie within MaxNormalAngle of
 * mesh-space +Z, it places one WallPrefab copy along the edge between them under Parent.
 * PointIndexArray stops a shared edge from producing two walls in one run. The other public
 * methods act on Parent's children: deleting them, toggling renderers or toggling box colliders.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class RoadSideGenerate : MonoBehaviour {

    private const string WallPrefix = "Wall";
	public MeshFilter roadmesh;
    private Vector3[] meshtriangleindex;
	public GameObject WallPrefab;
	public GameObject Parent;
    /// <summary>
    /// A vertex counts only when its normal's angle to Vector3.forward is strictly below this
    /// value, so the default 0 produces no walls.
    /// </summary>
    public float MaxNormalAngle = 0;
    public float WallHeight = 0;
    private System.Collections.ArrayList PointIndexArray;
    private int NowWallIndex = 0;
    private int[] verticalpointindex;
    private int verticalpointnum;
    private Vector3 Pos1;
    private Vector3 Pos2;
    private Vector3 WorldPos1;
    private Vector3 WorldPos2;
    private Vector3 LinearForward;
    private float LengthZ;
    private Quaternion WallRotation;
    private Vector3 WallPos;
    private Vector2 PointIndexTmp;

    void Awake()
    {
    }

    void Update()
    {
    }

	public void GenerateRoadSide()
	{
        // Wall names restart at Wall1 and PointIndexArray is rebuilt on each run, so running twice
        // without DeleteAllSides adds a second set of walls.
        NowWallIndex = 1;
		if(Parent == null)
		{
			return;
		}
        PointIndexArray = new System.Collections.ArrayList();

        PointIndexArray.Clear();

        // Each triangle's three vertex indices are stored as floats in a Vector3, which holds
        // integer indices exactly up to 16,777,216.
        meshtriangleindex = new Vector3[roadmesh.sharedMesh.triangles.Length / 3];
        for (int i = 0; i < roadmesh.sharedMesh.triangles.Length / 3; i++)
        {
            meshtriangleindex[i] = new Vector3(roadmesh.sharedMesh.triangles[i * 3], roadmesh.sharedMesh.triangles[i * 3 + 1], roadmesh.sharedMesh.triangles[i * 3 + 2]);
        }

        for (int i = 0; i < meshtriangleindex.Length; i++)
        {
            GenerateWallFromGivedPoint(meshtriangleindex[i]);
        }
	}


    void GenerateWallFromGivedPoint(Vector3 Triangle)
    {
        verticalpointindex = new int[3];
        verticalpointnum = 0;
        if (Vector3.Angle(roadmesh.sharedMesh.normals[(int)Triangle.x], Vector3.forward) < MaxNormalAngle)
        {
            verticalpointindex[verticalpointnum] = (int)Triangle.x;
            verticalpointnum++;
        }
        if (Vector3.Angle(roadmesh.sharedMesh.normals[(int)Triangle.y], Vector3.forward) < MaxNormalAngle)
        {
            verticalpointindex[verticalpointnum] = (int)Triangle.y;
            verticalpointnum++;
        }
        if (Vector3.Angle(roadmesh.sharedMesh.normals[(int)Triangle.z], Vector3.forward) < MaxNormalAngle)
        {
            verticalpointindex[verticalpointnum] = (int)Triangle.z;
            verticalpointnum++;
        }
        if (verticalpointnum == 0 || verticalpointnum == 1)
        {
            return;
        }
        else if (verticalpointnum == 2)
        {
            Pos1 = roadmesh.sharedMesh.vertices[verticalpointindex[0]];
            Pos2 = roadmesh.sharedMesh.vertices[verticalpointindex[1]];
            // Edges are keyed as (larger index, smaller index), so an edge shared by two triangles
            // matches whichever order they list it in.
            if (verticalpointindex[0] > verticalpointindex[1])
            {
                PointIndexTmp.Set(verticalpointindex[0], verticalpointindex[1]);
            }
            else
            {
                PointIndexTmp.Set(verticalpointindex[1], verticalpointindex[0]);
            }
            if (!PointIndexArray.Contains(PointIndexTmp))
            {
                PointIndexArray.Add(new Vector2(PointIndexTmp.x, PointIndexTmp.y));
                WorldPos1 = roadmesh.transform.TransformPoint(Pos1);
                WorldPos2 = roadmesh.transform.TransformPoint(Pos2);
                // Ends are taken to world space, and the height difference is dropped so the wall
                // stays upright: ends at (0,0,0) and (3,1,4) give direction (3,0,4), Z scale 5 and
                // centre (1.5,0.5,2).
                LinearForward = WorldPos2 - WorldPos1;
                LinearForward.y = 0;
                LengthZ = LinearForward.magnitude;
                GameObject Wall = Instantiate(WallPrefab) as GameObject;
                Wall.name = WallPrefix + NowWallIndex.ToString();
                NowWallIndex++;
                // The wall's +Z points from the second vertex back toward the first, and the
                // prefab is stretched along Z to the edge length and along Y by WallHeight.
                Wall.transform.eulerAngles = Quaternion.LookRotation(-LinearForward).eulerAngles;
				Wall.transform.localScale = new Vector3(1, WallHeight,LengthZ);
                Wall.transform.position = (WorldPos1 + WorldPos2) / 2;
				Wall.transform.parent = Parent.transform;
            }
        }
        else
        {
            return;
        }
    }

    public void DeleteAllSides()
    {
		// Always removes child 0, because DestroyImmediate detaches it at once and the remaining
		// indices shift down.
		while(Parent.transform.childCount > 0)
		{
            DestroyImmediate(Parent.transform.GetChild(0).gameObject);
		}
    }

    public void PositionTest()
    {
    }

    public void ShowOrHide()
    {
		for (int i = 0; i < Parent.transform.childCount;i++ )
		{
            Parent.transform.GetChild(i).renderer.enabled = !Parent.transform.GetChild(i).renderer.enabled;
		}
    }

    public void DisableBoxCollider()
    {
        for (int i = 0; i < Parent.transform.childCount; i++)
        {
            // Flips each child's BoxCollider, so a second call turns them back on; ShowOrHide
            // flips renderers the same way.
            Parent.transform.GetChild(i).GetComponent<BoxCollider>().enabled = !Parent.transform.GetChild(i).GetComponent<BoxCollider>().enabled;
        }
    }
}
