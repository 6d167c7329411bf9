/*
 * Shows in the Scene view whether this object's renderer is seen by a camera: a 5-unit sphere
 * gizmo turns cyan after OnBecameVisible and red after OnBecameInvisible, starting red.
 */
using UnityEngine;

public class DistanceCulling : MonoBehaviour {

    private bool Visible = false;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        if(Visible)
        {
            Gizmos.color = Color.cyan;
        }
        else
        {
            Gizmos.color = Color.red;
        }
        Gizmos.DrawSphere(transform.position, 5f);
    }
	void OnBecameVisible()
    {
        Visible = true;
    }

    void OnBecameInvisible()
    {
        Visible = false;
    }
}
