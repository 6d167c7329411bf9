/*
 * Looks up the attached UILabel every frame and overwrites its text with the phone model.
 */
using UnityEngine;

public class SelfPhoneModel : MonoBehaviour {

	void Update () {

        gameObject.GetComponent<UILabel>().text = Platform.GetPhoneModel();
    }
}
