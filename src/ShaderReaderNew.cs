/*
 * Applies a numbered preset from ShaderDataNewManager to the renderer's shared material and reads
 * it back. LoadParameters runs at Awake or on request from SetColorIndex and writes eight
 * properties, including the specular offset as a vector. GetParameters reads those eight into a
 * new ShaderParametersNew tagged with colorIndex. Edits land on sharedMaterial, so every renderer
 * using it is affected.
 */
using UnityEngine;

/// <summary>
/// This class is attached to any objects that needed to be changed color index.
/// </summary>
public class ShaderReaderNew : MonoBehaviour
{
	public string carName = "jy";
	public int colorIndex = 1;
	public int  wantcopycolorindex=1;
	void Awake()
	{
		LoadParameters();
	}
	
	/// <summary>
	/// Passing false changes the index only; the material updates on the next LoadParameters.
	/// </summary>
	public void SetColorIndex(int index, bool isLoadFromFile)
	{
		colorIndex = index;
		if(isLoadFromFile)
			LoadParameters();
	}
	
	public ShaderParametersNew GetParameters()
	{
		Material material = renderer.sharedMaterial;
		if(material == null)
		{
			Debug.LogError("shader reader material is null!");
			return null;
		}

		ShaderParametersNew shaderParameters = new ShaderParametersNew();
		shaderParameters.index = colorIndex;
		shaderParameters.mainColor = material.GetColor("_Color");
		shaderParameters.specColor = material.GetColor("_SpecColor");
		// GetVector yields a Vector4, and assigning it to the Vector2 field keeps only x and y.
		shaderParameters.specOffset = material.GetVector("_SpecOffset");
		shaderParameters.specRange = material.GetFloat("_SpecRange");
		shaderParameters.shininess = material.GetFloat("_Shininess");
		shaderParameters.reflAmount = material.GetFloat("_ReflAmount");
		shaderParameters.rimPower = material.GetFloat("_RimPower");
		shaderParameters.shlightingScale = material.GetFloat("_SHLightingScale");
		return shaderParameters;
	}

	/// <summary>
	/// Overrides only the lighting scale; a later LoadParameters puts back the preset's value.
	/// </summary>
	public void SetLightScale(float scale)
	{
		Material material = renderer.sharedMaterial;
		material.SetFloat("_SHLightingScale", scale);
	}
	
	public void LoadParameters()
	{
		Material material = renderer.sharedMaterial;
		if(material == null)
		{
			Debug.LogError("shader reader material is null!");
			return;
		}
		
		// A missing index logs and leaves the material unchanged.
		ShaderParametersNew shaderParameters = ShaderDataNewManager.Instance.GetShaderParameter(colorIndex);
		if(shaderParameters == null)
		{
			Debug.LogError(" shader color Index is not found!: "+colorIndex);
			return;
		}
		
		material.SetColor("_Color", shaderParameters.mainColor);
		material.SetColor("_SpecColor", shaderParameters.specColor);
		material.SetVector("_SpecOffset", shaderParameters.specOffset);
		material.SetFloat("_SpecRange", shaderParameters.specRange);
		material.SetFloat("_Shininess", shaderParameters.shininess);
		material.SetFloat("_ReflAmount", shaderParameters.reflAmount);
		material.SetFloat("_RimPower", shaderParameters.rimPower);
		material.SetFloat("_SHLightingScale", shaderParameters.shlightingScale);
	}
}
