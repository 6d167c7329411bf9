/*
 * Base page that shows or hides itself by switching its whole object hierarchy on or off.
 */
using UnityEngine;

public class UIPage : MonoBehaviour
{
    private Vector3 OffScreenPos = new Vector3(0, 100, 0);

	public virtual void Show()
	{
        gameObject.SetActiveRecursively(true);
	}

	public virtual void Hide()
	{		
        gameObject.SetActiveRecursively(false);
	}
}
