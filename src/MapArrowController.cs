/*
 * Keeps the MapArrow children of ArrowBase in Arrows, with a parallel ArrowTypes array. Init
 * records each child's current state as a type, AllReverse swaps every type to its opposite, and
 * SetAll pushes the types back onto the arrows, so Init must run before the other two.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapArrowController:MonoBehaviour
{
	public Material M1;
	public Material M2;
	
	public MapArrow[] Arrows;
	public MapArrowType[] ArrowTypes;
	
	
	
	public GameObject ArrowBase;
	
	
	void Awake()
	{
		
	}
	
	public void Init()
	{
		if(ArrowBase==null)
			return;
		Arrows=new MapArrow[ArrowBase.transform.childCount];
		ArrowTypes=new MapArrowType[ArrowBase.transform.childCount];
		for(int i=0;i<Arrows.Length;i++)
		{
			Arrows[i]=ArrowBase.transform.GetChild(i).GetComponent<MapArrow>();
			// Any material other than M1, including null, counts as M2. Any AnimType other than
			// zhishiUV counts as A2.
			if(Arrows[i].renderer.sharedMaterial==M1)
			{
				if(Arrows[i].AnimType==AnimationType.zhishiUV)
				{
					ArrowTypes[i]=MapArrowType.M1A1;
				}
				else
				{
					ArrowTypes[i]=MapArrowType.M1A2;
				}
			}
			else
			{
				if(Arrows[i].AnimType==AnimationType.zhishiUV)
				{
					ArrowTypes[i]=MapArrowType.M2A1;
				}
				else
				{
					ArrowTypes[i]=MapArrowType.M2A2;
				}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds only Arrows and leaves ArrowTypes alone. SetAll indexes ArrowTypes up to
	/// Arrows.Length, so ArrowTypes must still have at least that many entries.
	/// </summary>
	public void Link()
	{
		if(ArrowBase==null)
			return;
		Arrows=new MapArrow[ArrowBase.transform.childCount];
		for(int i=0;i<Arrows.Length;i++)
		{
			Arrows[i]=ArrowBase.transform.GetChild(i).GetComponent<MapArrow>();
		}
	}
	
	public void AllReverse()
	{
		// Flips both the material and the clip, so M1A1 becomes M2A2 and M1A2 becomes M2A1.
		// Calling it twice restores the original types.
		for(int i=0;i<ArrowTypes.Length;i++)
		{
			switch (ArrowTypes[i])
			{
				case MapArrowType.M1A1:
					ArrowTypes[i]=MapArrowType.M2A2;
					break;
				case MapArrowType.M1A2:
					ArrowTypes[i]=MapArrowType.M2A1;
					break;
				case MapArrowType.M2A1:
					ArrowTypes[i]=MapArrowType.M1A2;
					break;
				case MapArrowType.M2A2:
					ArrowTypes[i]=MapArrowType.M1A1;
					break;
			}
		}
	}
	
	public void SetAll()
	{
		for(int i=0;i<Arrows.Length;i++)
		{
			Arrows[i].SetArrow(ArrowTypes[i]);
		}
	}
}
