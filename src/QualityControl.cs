/*
 * On small phones, swaps this object's renderer material for a cheaper one loaded from Resources
 * and turns off light probes. The current material's name is matched against
 * HighLoadMaterialsName, and entry i maps to LowLoadMaterials[i]. A material with no low version
 * gets the Unlit/Texture shader instead. On other devices nothing changes.
 */
using UnityEngine;



public class QualityControl : MonoBehaviour 
{
    [HideInInspector]
	public Material[] LowLoadMaterials=null;
    [HideInInspector]
    public string[] HighLoadMaterialsName = null;
	private Renderer r;

	const string LowQiuLingDiXingPath = "LowLoadMaterials/SD_qiuLing_Low";
    const string LowShaTanDiXingPath = "LowLoadMaterials/HT_shaTan_Low";
    const string LowShaTanShuiPath = "LowLoadMaterials/HT_shaTan_water_Low";
    const string LowJianTouLeftPath = "LowLoadMaterials/jianTou_Left_Low";
    const string LowJianTouRightPath = "LowLoadMaterials/jianTou_Right_Low";
    const string LowTiaoTaiDiXingPath = "LowLoadMaterials/SD_qiuLing_Low";
    public bool NeedLightProbe;
	// Use this for initialization
	void Awake () 
	{
		LowLoadMaterials = new Material[6];
        HighLoadMaterialsName = new string[6];
		// Resources.Load gives null when no asset exists at the path, and the as-cast gives null
		// for a non-Material, so any entry may be null.
		LowLoadMaterials[0] = Resources.Load(LowQiuLingDiXingPath) as Material;
        LowLoadMaterials[1] = Resources.Load(LowShaTanDiXingPath) as Material;
        LowLoadMaterials[2] = Resources.Load(LowShaTanShuiPath) as Material;
        LowLoadMaterials[3] = Resources.Load(LowJianTouLeftPath) as Material;
        LowLoadMaterials[4] = Resources.Load(LowJianTouRightPath) as Material;
        LowLoadMaterials[5] = Resources.Load(LowTiaoTaiDiXingPath) as Material;
        HighLoadMaterialsName[0] = "SD_qiuLing_012";
        HighLoadMaterialsName[1] = "HT_shaTan1";
        HighLoadMaterialsName[2] = "HT_shaTan_water_High";
        HighLoadMaterialsName[3] = "jianTou_Left_High";
        HighLoadMaterialsName[4] = "jianTou_Right_High";
        HighLoadMaterialsName[5] = "SD_qiuLing_01";
        
		r = renderer;
		if(GlobalDefine.IsSmallPhone())
		{
			r.useLightProbes =false;
            for (int i = 0; i < HighLoadMaterialsName.Length; i++)
            {
                // The loop returns after a name match has been swapped, or as soon as the renderer
                // already uses that entry's low material. Only when no entry matches does
                // execution reach the shader change.
                if (r.sharedMaterial.name == HighLoadMaterialsName[i])
                {
                    r.sharedMaterial = LowLoadMaterials[i];
                    return;
                }
                else
                {
                    if (r.sharedMaterial == LowLoadMaterials[i])
                    {
                        return;
                    }
                }
            }

            // This changes the shader on the shared material asset, so every renderer using that
            // material is affected.
            r.sharedMaterial.shader=Shader.Find("Unlit/Texture");
		}
			
	}
	
}
