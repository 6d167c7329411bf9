/*
 * Spins the object about its local up axis at a speed clamped to 0..10, ramping up while running
 * and down once FanStatusChange toggles it off; Start registers it with the main menu controller.
 */
using UnityEngine;

public class FanController : MonoBehaviour {
	
	float Maxspeed;
	float speed;
	float addacc= 3;
	float minusacc= 6;
	bool running= true;
	Transform tr;
	// Use this for initialization
	void Awake(){
		running= true;
		tr = transform;
		Maxspeed = 10;
	}
	
	void Start(){
		if (UIMainMenuController.instance != null){
			UIMainMenuController.instance.fan = this;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (running){
			speed+= 0.2f*addacc*Time.deltaTime;
			// Running gains 0.6 per second up to 5 and 3 above it; stopped loses 0.9 below 5 and 6
			// above.
			if (speed > 5){
				speed+= 0.8f*addacc*Time.deltaTime;
			}
		}
		else{
			speed-= 0.15f*minusacc*Time.deltaTime;
			if (speed > 5){
				speed-= 0.85f*minusacc*Time.deltaTime;
			}
		}
		speed = Mathf.Clamp(speed, 0, Maxspeed);
		transform.RotateAroundLocal(Vector3.up, speed*Time.deltaTime);
	}
	
	public void FanStatusChange(){
		running = !running;
	}
}
