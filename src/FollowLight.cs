using UnityEngine;

// Marks the projector that lights the road ahead of the player's car.
public class FollowLight : MonoBehaviour
{
}
