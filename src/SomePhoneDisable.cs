/*
 * Deactivates and destroys this game object in Awake when Platform.GetPhoneModel reports the model
 * "SM-T210".
 */
using UnityEngine;

public class SomePhoneDisable : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
	{
		string devicemodel = Platform.GetPhoneModel();
        if (devicemodel.Equals("SM-T210"))
		{
            this.gameObject.SetActiveRecursively(false);
			Destroy(this.gameObject);
		}
	}
}
