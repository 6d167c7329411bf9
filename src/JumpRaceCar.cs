using UnityEngine;

// The car of the jump race, on the jump-race model of each car (DataCar.JumpCar). How a jump race
// plays is not in the game's code, so it holds nothing of its own.
public class JumpRaceCar : MonoBehaviour
{
}
