/*
 * Applies a MapArrowType to this arrow by choosing its material and playing one of two UV
 * animation clips. M1 types use m1 and M2 types use m2, replaced by m3 and m4 on small phones. A1
 * types play Clip1Name and A2 types play Clip2Name.
 */
using UnityEngine;

public class MapArrow : MonoBehaviour 
{
	public Material m1;
	public Material m2;
	public Material m3;
	public Material m4;
	private const string Clip1Name = "zhishiUV";
	private const string Clip2Name = "zhishiUVReverse";
	private MeshRenderer r;
	private const string TextureName = "_MainTex";
	private Vector2 TextureOffset=new Vector2(0,0.5f);
	
	
	
	
	private Animation a;
    
    /// <summary>
    /// Read by MapArrowController.Init to choose between A1 and A2 types. SetArrow does not read
    /// it.
    /// </summary>
    public AnimationType AnimType;
    public void SetArrow(MapArrowType arrowType)
    {
		switch(arrowType)
		{
			case MapArrowType.M1A1:
                if (GlobalDefine.IsSmallPhone())
                {
                    // Assigning sharedMaterial sets the material asset directly, without creating
                    // a per-object copy.
                    GetComponent<MeshRenderer>().sharedMaterial = m3;
                }
                else
                {
                    GetComponent<MeshRenderer>().sharedMaterial = m1;
                }
				animation.Play(Clip1Name);
				break;
			case MapArrowType.M1A2:
				if (GlobalDefine.IsSmallPhone())
                {
                    GetComponent<MeshRenderer>().sharedMaterial = m3;
                }
                else
                {
                    GetComponent<MeshRenderer>().sharedMaterial = m1;
                }
				animation.Play(Clip2Name);
				break;
			case MapArrowType.M2A1:
                if (GlobalDefine.IsSmallPhone())
                {
                    GetComponent<MeshRenderer>().sharedMaterial = m4;
                }
                else
                {
                    GetComponent<MeshRenderer>().sharedMaterial = m2;
                }
				animation.Play(Clip1Name);
				break;
			case MapArrowType.M2A2:
				if (GlobalDefine.IsSmallPhone())
                {
                    GetComponent<MeshRenderer>().sharedMaterial = m4;
                }
                else
                {
                    GetComponent<MeshRenderer>().sharedMaterial = m2;
                }
				animation.Play(Clip2Name);
				break;
            // Any other value leaves the material and the playing animation unchanged.
            default:
				break;
		}
    }
}
