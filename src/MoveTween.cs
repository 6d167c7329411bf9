/*
 * Moves moveTarget from path[0] to path[1] over the time given to Reset, blending position and
 * rotation linearly each frame, and runs the onFinished delegates once when the interpolator
 * completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveTween : MonoBehaviour {
	Interpolator interpolator;
	Transform[] path;
	
	public GameObject moveTarget;
	
	List<EventDelegate> onFinished = new List<EventDelegate>();
    
	bool isFinishedCalled = false;
	void Awake() {
		interpolator = Interpolator.CREATE(Interpolator.EaseType.Linear, 0, 1, 0.0001f);
		
		if(moveTarget == null)
		{
			moveTarget = gameObject;
		}
	}
	
	/// <summary>
	/// Must be called before the first Update, which reads path[0] and path[1].
	/// </summary>
	public void Reset(Transform[] path, float time, float speed)
	{
		this.path = path;
		interpolator.Init(0, 1, time);
		isFinishedCalled = false;
	}
	
	public void SetOnFinished(EventDelegate del)
	{
		EventDelegate.Set(onFinished, del);
	}
	
	void Update()
	{
		interpolator.Update(Time.deltaTime);
		
		float value = interpolator.Get();
		
		moveTarget.transform.position = Vector3.Lerp(path[0].position, path[1].position, value);
		moveTarget.transform.rotation = Quaternion.Lerp(path[0].rotation, path[1].rotation, value);
		
		// The flag stops the delegates from firing on every frame after completion; Reset clears
		// it.
		if (interpolator.IsCompleted() && !isFinishedCalled) {
			isFinishedCalled = true;
			EventDelegate.Execute(onFinished);
		}
	}
	
	

	
}
