/*
 * Starts the linked seagull's flight when a collider tagged "car" enters this trigger, unless the
 * XCarController found two parents above the collider belongs to an AI car.
 */
using UnityEngine;

public class SeagullTrigger : MonoBehaviour
{
	public Seagull seagull;
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("car"))
		{
			if(!other.transform.parent.parent.GetComponent<XCarController>().isAICar)
			{
				seagull.Triggered();
			}
		}
	}
}
