/*
 * Swings the object's yaw between Angle1 and Angle2, shifting pitch by xspeed alongside: mode 1
 * lowers yaw, mode 2 raises it.
 */
using UnityEngine;

public class CameraSmallAngleRotate : MonoBehaviour {

	
	public float Angle1;
	public float Angle2;
	public float speed;
	public float xspeed;
	
	Transform tr;
	int mode;
	
	void Awake(){
		tr = transform;
		mode = 1;
	}
		// Update is called once per frame
	void Update () {
		if (mode == 1){
			tr.eulerAngles = tr.eulerAngles - Vector3.up * speed * Time.deltaTime - Vector3.right *xspeed * Time.deltaTime;		
		}
		else if (mode == 2){
			tr.eulerAngles = tr.eulerAngles + Vector3.up * speed * Time.deltaTime + Vector3.right * xspeed * Time.deltaTime;		
		}
		// Unity reports eulerAngles.y within 0-360, so both limits are compared in that range.
		if (tr.eulerAngles.y > Angle2){
			mode = 1;
		}
		else if (tr.eulerAngles.y < Angle1){
			mode = 2;
		}
	}	
}
