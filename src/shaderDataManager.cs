/*
 * Keeps ShaderParameters colour presets in a list keyed by index, filled once from the shaderData
 * text resource when Instance first builds the singleton. The text holds the preset count on its
 * first line and then ten lines per preset in field order. Lookups scan the list linearly.
 * SaveParameter adds or replaces a preset and rebuilds the text in the same layout through
 * SaveData.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

/// <summary>
/// Inner class.
/// </summary>
public class ShaderParameters
{
	public int index;
	public Color mainColor;
	public Color specColor;
	public float shininess;
	public float gloss;
	public float reflection;
	public float frezpow;
	public float frezfalloff;
	public float edgeAlpha;
	public float metalics;
}

/// <summary>
/// Use for record all material color parameters.
/// Attention: this class have set and get function for file!
/// </summary>
public class ShaderDataManager
{
	//单例用变量，专门用于应当的全局变量值只有一个的情况
	private static ShaderDataManager _instance;
	
	private StreamWriter writer;
	private StreamReader reader;
	
	//保存要保存的数据
	private List<ShaderParameters> shaderDataList = new List<ShaderParameters>();

	public static string fileName = "shaderData";
	public static string filePath = "Assets/Resources/" + fileName + ".txt";
	private string setupFileText = string.Empty;
	
	private ShaderDataManager()
	{
		// A second construction logs and returns without loading, leaving the existing instance in
		// place.
		if(_instance != null)
		{
			Debug.LogWarning("Already has ShaderDataManager object.");
			return;
		}
		
		_instance = this;
		
		LoadData();
	}
	
	/// <summary>
	/// 返回ShaderDataManager的instance
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static ShaderDataManager Instance
	{
		get
		{
			// Created on first access, which also triggers LoadData.
			if(_instance == null)
				_instance = new ShaderDataManager();
			return _instance;
		}
	}

	/// <summary>
	/// Returns the first preset whose index matches, or null.
	/// </summary>
	public ShaderParameters GetShaderParameter(int index)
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
		// Searches upward from count+1 for an index no preset uses: presets 1, 2 and 4 give count
		// 3, so it tries 4, finds it taken and returns 5.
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
	public void SaveParameter(ShaderParameters item)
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
			// A replaced preset is removed and the new one appended, so it moves to the end of the
			// list and of the saved text.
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
		// Empty text splits into one element, so a missing or empty resource leaves the list
		// empty.
		if(fileContent.Length <= 1)
			return;
		// Preset i occupies elements i*10+1 to i*10+10, so preset 1's index is in element 11.
		int entityCount = int.Parse(fileContent[0]);
		for(int i=0; i<entityCount; i++)
		{
			ShaderParameters tempEntity = new ShaderParameters();
			//load index
			tempEntity.index = int.Parse(fileContent[i*10+1]);
			//load material color parameters
			tempEntity.mainColor = Utils.StringToColor(fileContent[i*10+2]);
			tempEntity.specColor = Utils.StringToColor(fileContent[i*10+3]);
			tempEntity.shininess = Utils.parseFloat(fileContent[i*10+4]);
			tempEntity.gloss = Utils.parseFloat(fileContent[i*10+5]);
			tempEntity.reflection = Utils.parseFloat(fileContent[i*10+6]);
			tempEntity.frezpow = Utils.parseFloat(fileContent[i*10+7]);
			tempEntity.frezfalloff = Utils.parseFloat(fileContent[i*10+8]);
			tempEntity.edgeAlpha = Utils.parseFloat(fileContent[i*10+9]);
			tempEntity.metalics = Utils.parseFloat(fileContent[i*10+10]);
			
			shaderDataList.Add(tempEntity);
		}

	}
	/// <summary>
	/// Saves the data.
	/// </summary>
	void SaveData()
	{
		int contentCount =shaderDataList.Count;
		// The array holds the count line plus ten lines per preset, so 3 presets need 31 lines.
		string[] fileContent = new string[contentCount*10+1];
		fileContent[0] = "" + contentCount;
		for(int i=0; i<shaderDataList.Count; i++)
		{
			ShaderParameters tempEntity = shaderDataList[i];
			fileContent[i*10+1] = "" + tempEntity.index;
			fileContent[i*10+2] = Utils.ColorToString(tempEntity.mainColor);
			fileContent[i*10+3] = Utils.ColorToString(tempEntity.specColor);
			// Invariant culture keeps the decimal point a dot whatever the device locale.
			fileContent[i*10+4] = tempEntity.shininess.ToString(CultureInfo.InvariantCulture);
			fileContent[i*10+5] = tempEntity.gloss.ToString(CultureInfo.InvariantCulture);
			fileContent[i*10+6] = tempEntity.reflection.ToString(CultureInfo.InvariantCulture);
			fileContent[i*10+7] = tempEntity.frezpow.ToString(CultureInfo.InvariantCulture);
			fileContent[i*10+8] = tempEntity.frezfalloff.ToString(CultureInfo.InvariantCulture);
			fileContent[i*10+9] = tempEntity.edgeAlpha.ToString(CultureInfo.InvariantCulture);
			fileContent[i*10+10] = tempEntity.metalics.ToString(CultureInfo.InvariantCulture);
		}
		
		setupFileText= string.Empty;
		for (int i = 0; i < fileContent.Length; i++)
		{
			// Every line, the last included, ends in a newline, which LoadData's split turns into
			// an empty trailing element that it never reads.
			fileContent[i] += "\n";
			setupFileText += fileContent[i];
		}

		XSaveToFile(filePath);
	}
	
	private bool XLoadFromFile(bool checkIfNotExist)
    {
        try
        {
			// A missing resource makes the cast yield null and .text throw; the catch leaves
			// setupFileText unchanged and the method returns false.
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
