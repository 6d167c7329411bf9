using UnityEngine;

// An effect that follows a moving point (a crashing car's centre) and goes away after lifeTime
// seconds.
public class FXDestroyMove : MonoBehaviour
{
    public float lifeTime = 2f;

    private Transform follow;

    public void Init(Transform follow)
    {
        this.follow = follow;
        Invoke("Remove", lifeTime);
    }

    void LateUpdate()
    {
        if (follow != null)
        {
            transform.position = follow.position;
        }
    }

    private void Remove()
    {
        Destroy(gameObject);
    }
}
