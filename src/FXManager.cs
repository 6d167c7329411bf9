using UnityEngine;

// The race effects: the speed lines of the player's nitro, and the sparks, explosion and nitro
// pickup effects, copied from their prefabs where they happen. nosEffects are found by name.
public class FXManager : Singleton<FXManager>
{
    public GameObject speedLine;
    public GameObject spark;
    public GameObject explosion;
    public GameObject[] nosEffects;

    public void ShowSpeedLine(bool show)
    {
        GameHelper.SetActive(speedLine, show);
    }

    public void CollisionSpark(Collision collision, Vector3 velocity)
    {
        Spawn(spark, collision.contacts[0].point);
    }

    public void NOSGet(Vector3 position, string effectName)
    {
        Spawn(System.Array.Find(nosEffects, fx => fx.name == effectName), position);
    }

    public GameObject CarExplosion(Vector3 position)
    {
        return Spawn(explosion, position);
    }

    private GameObject Spawn(GameObject prefab, Vector3 position)
    {
        GameObject fx = (GameObject)Instantiate(prefab);
        fx.transform.position = position;
        return fx;
    }
}
