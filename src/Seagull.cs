/*
 * Flies a seagull from its start position along local z, zigzagging sideways and bobbing
 * vertically between limits. It deactivates itself once past the forward limit. Awake reads the
 * limits from three marker transforms, derives speeds from them and BeforeLowestTime, hides the
 * markers and deactivates the bird. Triggered reactivates the bird at its start position with a
 * random side direction.
 */
using System;
using UnityEngine;

public class Seagull : MonoBehaviour
{
    public Transform SideBoundaryTr;
	public Transform DownBoundaryTr;
	public Transform ForwardBoundaryTr;
	public float BeforeLowestTime=3f;
	
	private Vector3 Velocity;
	private Transform tr;
    private GameObject obj;
	private float forwardspeed;
	private float sidespeed;
	private float downspeed;
	private float sideboundary;
	private float forwardboundary;
	private float downboundary;
	private Vector3 localpos;
	private Vector3 InitialPos;
	
	void Awake()
	{
		tr=this.transform;
        obj = this.gameObject;
        InitialPos = tr.localPosition;
		forwardspeed=5f;
        sidespeed = 1f;
        downspeed = 2f;
        sideboundary = 3f;
		forwardboundary=50f;
		downboundary=5f;
		sideboundary=Mathf.Abs(SideBoundaryTr.localPosition.x);
		downboundary=DownBoundaryTr.localPosition.y;
		forwardboundary=ForwardBoundaryTr.localPosition.z;
		
		// For a forward limit of 30 and BeforeLowestTime of 3, forwardspeed is 30/6 = 5. A down
		// limit of 6 gives downspeed -2. The sign of the forward speed follows the sign of the
		// limit.
		forwardspeed=forwardboundary/(2*BeforeLowestTime);
		downspeed=downboundary/BeforeLowestTime;
		downspeed=-Mathf.Abs(downspeed);
		if(forwardboundary>0)
		{
			forwardspeed=Mathf.Abs(forwardspeed);
		}
		else
		{
			forwardspeed=-Mathf.Abs(forwardspeed);
		}
		
		SideBoundaryTr.gameObject.active=false;
		ForwardBoundaryTr.gameObject.active=false;
		DownBoundaryTr.gameObject.active=false;
        obj.SetActiveRecursively(false);
	}
	
	void Update()
	{
		localpos=tr.localPosition;
		// Once the bird is deactivated, its Update stops, so it stays hidden until Triggered is
		// called.
		if(Mathf.Abs(localpos.z)>Mathf.Abs(forwardboundary))
		{
            obj.SetActiveRecursively(false);
		}
		// Side speed reverses whenever x leaves the range -sideboundary to sideboundary.
		if(localpos.x>sideboundary)
		{
			sidespeed=-Mathf.Abs(sidespeed);
		}
		else if(localpos.x<-sideboundary)
		{
			sidespeed=Mathf.Abs(sidespeed);
		}
		
		// The bird climbs while y is below downboundary and dives while y is above -downboundary.
		// With downboundary -5 it bounces between -5 and 5.
		if(localpos.y<downboundary)
		{
			downspeed=Mathf.Abs(downspeed);
		}
		else if(localpos.y>-downboundary)
		{
			downspeed=-Mathf.Abs(downspeed);
		}
			
		Velocity.Set(sidespeed,downspeed,forwardspeed);
		tr.localPosition += Velocity * Time.deltaTime;
	}
	
	public void Triggered()
	{
        obj.SetActiveRecursively(true);
		SideBoundaryTr.gameObject.active=false;
		ForwardBoundaryTr.gameObject.active=false;
		DownBoundaryTr.gameObject.active=false;
        tr.localPosition = InitialPos;
		// Every flight starts diving. Random.Range(0,2) returns 0 or 1, so the side direction
		// keeps or flips its sign with equal odds.
		downspeed=-Mathf.Abs(downspeed);
		sidespeed=sidespeed*(UnityEngine.Random.Range(0,2)>=1?1:-1);
	}
}
