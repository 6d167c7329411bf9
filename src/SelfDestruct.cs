/*
 * Destroys its GameObject once lifeTime seconds of scaled game time have passed since Start.
 */
using UnityEngine;

public class SelfDestruct : MonoBehaviour
{
	public float lifeTime;
	private float dieTime;

	private void Start()
	{
		dieTime = Time.time + lifeTime;
	}

	private void Update()
	{
		if( Time.time >= dieTime )
		{
			Destroy( gameObject );
		}
	}
}
