/*
 * Removes MeshCollider components from this object and all of its descendants, visiting children
 * before their parent and removing at most one per object per call; DestroyImmediate lets it work
 * in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DeleteUnUsedMeshCollider : MonoBehaviour {

    public void DeleteColliders()
    {
        Recursive(gameObject);
    }

    public void Recursive(GameObject parentGameObject)
    {
        foreach(Transform child in parentGameObject.transform)
        {
            Recursive(child.gameObject);
        }
        if(parentGameObject.GetComponent<MeshCollider>() != null)
        {
            DestroyImmediate(parentGameObject.GetComponent<MeshCollider>());
        }
    }
}
