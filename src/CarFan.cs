/*
 * Spins a fan about its local forward axis at a rate proportional to the car's current speed.
 */
using UnityEngine;

public class CarFan : MonoBehaviour
{
    public float MaxSpeed;
    public XCarController car;
    private float carmaxspeedinverse;

    Transform tr;

    void Awake()
    {
        tr = transform;
    }

    void Start()
    {
        carmaxspeedinverse = 1.0f / 50;
    }

    float speed;
    void Update()
    {
        // With currentSpeed 25 the factor is 25 × (1/50) = 0.5, so the fan turns at half of
        // MaxSpeed.
        speed = car.currentSpeed * carmaxspeedinverse * MaxSpeed;
        tr.RotateAroundLocal(Vector3.forward, speed * Time.deltaTime);
    }

}
