/*
 * Applies a numbered colour preset from ShaderDataManager to this renderer's shared material, and
 * reads the material's current values back out. LoadParameters runs at Awake and whenever
 * SetColorIndex asks for it, and writes nine shader properties. GetParameters reads the same nine
 * into a new ShaderParameters tagged with colorIndex. Because sharedMaterial is used, every
 * renderer sharing that material changes too.
 */
using UnityEngine;

/// <summary>
/// This class is attached to any objects that needed to be changed color index.
/// </summary>
public class ShaderReader : MonoBehaviour
{
	public string carName = "jy";
	public int colorIndex = 1;
	
	void Awake()
	{
		LoadParameters();
	}
	
	/// <summary>
	/// With isLoadFromFile false only the index changes, and the material keeps its values until
	/// LoadParameters runs.
	/// </summary>
	public void SetColorIndex(int index, bool isLoadFromFile)
	{
		colorIndex = index;
		if(isLoadFromFile)
			LoadParameters();
	}
	
	/// <summary>
	/// Returns null and logs if there is no shared material; the property names match
	/// LoadParameters, so reading right after loading gives back the preset's values under
	/// colorIndex.
	/// </summary>
	public ShaderParameters GetParameters()
	{
		Material material = renderer.sharedMaterial;
		if(material == null)
		{
			Debug.LogError("shader reader material is null!");
			return null;
		}
		ShaderParameters shaderParameters = new ShaderParameters();
		shaderParameters.index = colorIndex;
		shaderParameters.mainColor = material.GetColor("_Color");
		shaderParameters.specColor = material.GetColor("_SpecColor");
		shaderParameters.shininess = material.GetFloat("_Shininess");
		shaderParameters.gloss = material.GetFloat("_Gloss");
		shaderParameters.reflection = material.GetFloat("_Reflection");
		shaderParameters.frezpow = material.GetFloat("_FrezPow");
		shaderParameters.frezfalloff = material.GetFloat("_FrezFalloff");
		shaderParameters.edgeAlpha = material.GetFloat("_EdgeAlpha");
		shaderParameters.metalics = material.GetFloat("_Metalics");
		return shaderParameters;
	}
	
	public void LoadParameters()
	{
		Material material = renderer.sharedMaterial;
		if(material == null)
		{
			Debug.LogError("shader reader material is null!");
			return;
		}
		
		ShaderParameters shaderParameters = ShaderDataManager.Instance.GetShaderParameter(colorIndex);
		// An unknown index logs and leaves the material as it was.
		if(shaderParameters == null)
		{
			Debug.LogError(" shader color Index is not found!: "+colorIndex);
			return;
		}
		
		material.SetColor("_Color", shaderParameters.mainColor);
		material.SetColor("_SpecColor", shaderParameters.specColor);
		material.SetFloat("_Shininess", shaderParameters.shininess);
		material.SetFloat("_Gloss", shaderParameters.gloss);
		material.SetFloat("_Reflection", shaderParameters.reflection);
		material.SetFloat("_FrezPow", shaderParameters.frezpow);
		material.SetFloat("_FrezFalloff", shaderParameters.frezfalloff);
		material.SetFloat("_EdgeAlpha", shaderParameters.edgeAlpha);
		material.SetFloat("_Metalics", shaderParameters.metalics);
		
	}
}
