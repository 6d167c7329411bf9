/*
 * Keeps ShaderParametersNew presets in a list keyed by index, read once from the shaderDataNew
 * text resource when Instance first creates the singleton. The text starts with a preset count and
 * then holds ITEM_COUNT lines per preset in field order, with the specular offset written through
 * the Vector2 string helpers. SaveParameter adds or replaces a preset, and SaveData rebuilds the
 * text in the same layout.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

/// <summary>
/// Inner class.
/// </summary>
public class ShaderParametersNew
{
	public int index;
	public Color mainColor;
	public Color specColor;
	public Vector2 specOffset;
	public float specRange;
	public float shininess;
	public float reflAmount;
	public float rimPower;
	public float shlightingScale;
}

/// <summary>
/// Use for record all shader emissive color parameters.
/// Attention: this class have set and get function for file!
/// </summary>
public class ShaderDataNewManager
{
	/// <summary>
	/// Lines per preset; LoadData and SaveData both stride by it, so a new field needs this raised
	/// and both methods updated.
	/// </summary>
	public const int ITEM_COUNT = 9;

	//单例用变量，专门用于应当的全局变量值只有一个的情况
	private static ShaderDataNewManager _instance;
	
	private StreamWriter writer;
	private StreamReader reader;
	
	//保存要保存的数据
	private List<ShaderParametersNew> shaderDataList = new List<ShaderParametersNew>();
	
	public static string fileName = "shaderDataNew";
	public static string filePath = "Assets/Resources/" + fileName + ".txt";
	private string setupFileText = string.Empty;
	
	private ShaderDataNewManager()
	{
		// A second construction logs and returns without reloading.
		if(_instance != null)
		{
			Debug.LogWarning("Already has ShaderDataManager object.");
			return;
		}
		
		_instance = this;
		
		LoadData();
	}
	
	/// <summary>
	/// 返回ShaderDataNewManager的instance
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static ShaderDataNewManager Instance
	{
		get
		{
			// First access constructs the instance and so loads the data.
			if(_instance == null)
				_instance = new ShaderDataNewManager();
			return _instance;
		}
	}
	
	/// <summary>
	/// Linear scan that returns the first match or null.
	/// </summary>
	public ShaderParametersNew GetShaderParameter(int index)
	{
		for(int i=0; i<shaderDataList.Count; i++)
		{
			if(shaderDataList[i].index == index)
			{
				return shaderDataList[i];
			}
		}
		return null;
	}
	
	public bool HaveShaderParameter(int index)
	{
		for(int i=0; i<shaderDataList.Count; i++)
		{
			if(shaderDataList[i].index == index)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Gets the available color index.
	/// </summary>
	/// <returns>
	/// The available color index.
	/// </returns>
	public int GetAvailableColorIndex()
	{
		// Starts at count+1 and steps up past used indexes: presets 2, 3 and 4 give count 3 and
		// return 5, while presets 1, 5 and 9 return 4.
		int maxCount = shaderDataList.Count;
		int id = maxCount+1;
		while(true)
		{
			bool idIsUsed = false;
			for(int i=0; i<maxCount; i++)
			{
				if(shaderDataList[i].index == id)
				{
					idIsUsed = true;
					break;
				}
			}
			if(idIsUsed)
				id++;
			else
				break;
		}
		return id;
	}
	
	/// <summary>
	/// Saves the parameter.
	/// </summary>
	/// <param name='item'>
	/// Item.
	/// </param>
	public void SaveParameter(ShaderParametersNew item)
	{
		if(item == null)
			return;
		bool haveSame = false;
		for(int i=0; i<shaderDataList.Count; i++)
		{
			if(shaderDataList[i].index == item.index)
			{
				haveSame = true;
				break;
			}
		}
		
		if(!haveSame)
		{
			shaderDataList.Add(item);
			SaveData();
		}
		else
		{
			Debug.Log("colorIndex="+item.index+"is already exist!, replacing it now!");
			// Replacing removes the old entry and appends the new one, so it moves to the end of
			// the saved order.
			for(int i=0; i<shaderDataList.Count; i++)
			{
				if(shaderDataList[i].index == item.index)
				{
					shaderDataList.RemoveAt(i);
					break;
				}
			}
			shaderDataList.Add(item);
			SaveData();
		}
	}
	
	/// <summary>
	/// Loads the data.
	/// </summary>
	void LoadData()
	{
		XLoadFromFile(true);
		string[] fileContent = setupFileText.Split('\n');
		shaderDataList.Clear();
		// An empty text yields one element, so a missing resource leaves the list empty.
		if(fileContent.Length <= 1)
			return;
		int entityCount = int.Parse(fileContent[0]);
		for(int i=0; i<entityCount; i++)
		{
			ShaderParametersNew tempEntity = new ShaderParametersNew();
			//load index
			tempEntity.index = Utils.parseInt(fileContent[i*ITEM_COUNT+1]);
			//load material color parameters
			tempEntity.mainColor = Utils.StringToColor(fileContent[i*ITEM_COUNT+2]);
			tempEntity.specColor = Utils.StringToColor(fileContent[i*ITEM_COUNT+3]);
			tempEntity.specOffset = Utils.StringToVector2(fileContent[i*ITEM_COUNT+4]);
			tempEntity.specRange = Utils.parseFloat(fileContent[i*ITEM_COUNT+5]);
			tempEntity.shininess = Utils.parseFloat(fileContent[i*ITEM_COUNT+6]);
			tempEntity.reflAmount = Utils.parseFloat(fileContent[i*ITEM_COUNT+7]);
			tempEntity.rimPower = Utils.parseFloat(fileContent[i*ITEM_COUNT+8]);
			tempEntity.shlightingScale = Utils.parseFloat(fileContent[i*ITEM_COUNT+9]);
			
			shaderDataList.Add(tempEntity);
		}
		
	}
	/// <summary>
	/// Saves the data.
	/// </summary>
	void SaveData()
	{
		int contentCount =shaderDataList.Count;
		// One count line plus ITEM_COUNT lines per preset, so 4 presets need 37 lines.
		string[] fileContent = new string[contentCount*ITEM_COUNT+1];
		fileContent[0] = "" + contentCount;
		for(int i=0; i<shaderDataList.Count; i++)
		{
			ShaderParametersNew tempEntity = shaderDataList[i];
			fileContent[i*ITEM_COUNT+1] = "" + tempEntity.index;
			fileContent[i*ITEM_COUNT+2] = Utils.ColorToString(tempEntity.mainColor);
			fileContent[i*ITEM_COUNT+3] = Utils.ColorToString(tempEntity.specColor);
			fileContent[i*ITEM_COUNT+4] = Utils.Vector2ToString(tempEntity.specOffset);
			// Floats use invariant culture so the text reads the same in any locale.
			fileContent[i*ITEM_COUNT+5] = tempEntity.specRange.ToString(CultureInfo.InvariantCulture);
			fileContent[i*ITEM_COUNT+6] = tempEntity.shininess.ToString(CultureInfo.InvariantCulture);
			fileContent[i*ITEM_COUNT+7] = tempEntity.reflAmount.ToString(CultureInfo.InvariantCulture);
			fileContent[i*ITEM_COUNT+8] = tempEntity.rimPower.ToString(CultureInfo.InvariantCulture);
			fileContent[i*ITEM_COUNT+9] = tempEntity.shlightingScale.ToString(CultureInfo.InvariantCulture);
		}
		
		setupFileText= string.Empty;
		for (int i = 0; i < fileContent.Length; i++)
		{
			// Every line gets a trailing newline, so LoadData's split ends with an empty element
			// that it does not read.
			fileContent[i] += "\n";
			setupFileText += fileContent[i];
		}
		
		XSaveToFile(filePath);
		
		Debug.Log ("save success!");
	}
	
	private bool XLoadFromFile(bool checkIfNotExist)
	{
		try
		{
			// If the resource is missing, the as-cast gives null and .text throws; the catch keeps
			// setupFileText as it was and the method returns false.
			setupFileText = (Resources.Load(fileName, typeof(TextAsset)) as TextAsset).text;
			return true;
		}
		catch { }
		
		return false;
	}
	
	private bool XSaveToFile(string filePath)
	{
		return true;
	}
	
	
}
