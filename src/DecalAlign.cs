/*
 * Every frame, including in the editor, offsets CarDecal's local position and Euler angles from
 * CarBody by the amounts ReferCarDecal is offset from ReferCarBody: with ReferCarBody at (0,0,0),
 * ReferCarDecal at (0,1,2) and CarBody at (5,0,0), CarDecal goes to (5,1,2).
 */
using UnityEngine;

[ExecuteInEditMode]
public class DecalAlign : MonoBehaviour {

    public Transform ReferCarBody;
	public Transform ReferCarDecal;
	public Transform CarBody;
	public Transform CarDecal;

    void Update()
    {
		if (ReferCarBody != null && ReferCarDecal != null && CarBody != null && CarDecal != null)
        {
			Debug.Log ("align");
			CarDecal.localPosition = CarBody.localPosition - (ReferCarBody.localPosition - ReferCarDecal.localPosition);
			CarDecal.localEulerAngles = CarBody.localEulerAngles - (ReferCarBody.localEulerAngles - ReferCarDecal.localEulerAngles);
        }
    }
}
