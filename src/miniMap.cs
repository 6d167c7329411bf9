/*
 * Shows a minimap window that follows and turns with car 0. Awake reads the track's corner
 * positions and caches the background mesh UVs. Each UpdatePlayerPos call turns car 0's position
 * into 0-to-1 map coordinates and rewrites the UVs to show a window of half-size scale around it.
 * It then rotates the map to the car's heading and places and fades markers for the other cars.
 * SetMiniMap swaps the texture and window size.
 */
using UnityEngine;


public class MiniMap : MonoBehaviour
{
	public GameObject mapBgX;
	Mesh mapBgMesh;
	Material mapBgMaterial;
	//地图缩小系数 配置值为0.001f－1 0.05f表示缩小20倍
	public float scale = 0.05f;
	public UISprite[] player;
	//地图宽高比
	[HideInInspector]
	public float ratio = 1;
	//在地图中标志其它小车位置的标志物
	public GameObject[] playerFlag;
	//范围 m 用于换算本地坐标到小地图Uvd的换算 等于 扣除模型距离
	float width, height;
	Vector3 worldCornorLeftUpper, worldCornorLeftDown, worldCornorRightDown;
	//扣除模型边距后地图实际范围占整个png的比例
	float scaleX, scaleY;
	Vector2[] uvOriginal, uvScale, uvUsing;//UV在滑动范围内变化 根据小车位置计算地图显示的区域 即UV坐标
	
	//平面上当前小车车的位置对应的uvd值
	Vector2 uvStart, uvEnd;


	void Awake()
	{

		Vector3 span = Vector3.zero;
		worldCornorLeftUpper = Singleton<UIStateManager>.Instance.GetComponent<GameScene>().roadSystem.GetLeftUpperPos();
		worldCornorRightDown = Singleton<UIStateManager>.Instance.GetComponent<GameScene>().roadSystem.GetRightDownPos();
		
		span = worldCornorRightDown - worldCornorLeftUpper;
		// Origin for map coordinates: the upper-left x paired with the right-down z.
		worldCornorLeftDown = new Vector3(worldCornorLeftUpper.x, 0, worldCornorRightDown.z);
		width = Mathf.Abs(span.x);
		height = Mathf.Abs(span.z);
		
		ratio = width / height;
		
		mapBgMesh = mapBgX.GetComponent<MeshFilter>().mesh;
		int cnt = mapBgMesh.uv.Length;
		uvOriginal = new Vector2[cnt];
		uvScale = new Vector2[cnt];
		uvUsing = new Vector2[cnt];
		for (int i = 0; i < cnt; i++)
		{
			uvOriginal[i] = mapBgMesh.uv[i];
		}
		
		scaleX = scale;
		// scaleY is multiplied by the aspect ratio so the window spans the same world distance on
		// both axes: width 400, height 200 and scale 0.05 give 0.05 and 0.1, each 20 m of world.
		scaleY = scale * ratio;
		
		mapBgMaterial = mapBgX.renderer.material;
		
		mapBgMaterial.SetFloat("_XXen", scaleX);
		mapBgMaterial.SetFloat("_YYen", scaleY);
		mapBgMaterial.SetFloat("_XRLen",1.5f/scaleX);
		mapBgMaterial.SetFloat("_YRLen",1.5f/scaleY);
	}
	public void SetMiniMap(Texture miniMapTexture, float scale)
	{
		this.scale = scale;
		scaleX = scale;
		scaleY = scale*ratio;
		mapBgMaterial.SetTexture("_MainTex", miniMapTexture);
		mapBgMaterial.SetFloat("_XXen",scaleX);
		mapBgMaterial.SetFloat("_YYen",scaleY);
		mapBgMaterial.SetFloat("_XRLen",1.5f/scaleX);
		mapBgMaterial.SetFloat("_YRLen",1.5f/scaleY);


	}
	
	public void UpdatePlayerPos(XCarController[] cars)
	{
		if(cars == null || cars.Length<1|| cars[0] == null)
		{
			return;
		}
		
		//无限地图
		
		Vector3 pPos = cars[0].transform.position - worldCornorLeftDown;
		// v comes from world x and u from world z, each as a 0-to-1 fraction of the track size.
		float v = Mathf.Abs(pPos.x)/width;
		float u = Mathf.Abs(pPos.z)/height;
		uvStart.x = v - scaleX;
		uvEnd.x = v + scaleX;
		uvStart.y = u - scaleY;
		uvEnd.y = u + scaleY;
		
		//地图滑动
		
		for (int i = 0; i < uvOriginal.Length; i++)
		{
			uvScale[i] = uvOriginal[i];
			
			uvUsing[i] = uvOriginal[i];
			
			// Original UVs are stretched over a window 2*scale wide that starts at uvStart, so for
			// v 0.5 and scaleX 0.05 a u of 0 becomes 0.45 and 1 becomes 0.55; clamping stops the
			// window at the map edge.
			uvUsing[i].x = Mathf.Clamp01(uvUsing[i].x * 2 * scaleX  + uvStart.x);
			uvUsing[i].y = Mathf.Clamp01(uvUsing[i].y * 2 * scaleY  + uvStart.y);
			uvScale[i] = uvUsing[i];
		}
		
		mapBgMesh.uv = uvUsing;
		mapBgMaterial.SetFloat("_Xcenter", v);
		mapBgMaterial.SetFloat("_Ycenter", u);
		
		//旋转地图
		Vector3 forward = cars[0].transform.forward;
		
		// Heading is measured from world +z toward +x: facing +x gives 90, facing -x gives 270.
		float heading = angle_360(new Vector3(forward.x, forward.z, 0), new Vector3(0, 1, 0));
		
		mapBgX.transform.localEulerAngles = new Vector3(0, 180, -heading);
		
		UpdateAIPos(v, u,cars);
	}
	
	void UpdateAIPos(float centerX, float centerY,XCarController[] aiCars)
	{
		// Index 0 is the player car, so markers start at 1, and flags with no matching car are
		// hidden.
		for (int i = 1; i < playerFlag.Length; i++)
		{
			if(i>=aiCars.Length)
			{
				GameHelper.SetActive(playerFlag[i],false);
				continue;
			}
			Vector3 pPos = aiCars[i].transform.position - worldCornorLeftDown;
			float _v = Mathf.Abs(pPos.x)/width;
			float _u = Mathf.Abs(pPos.z)/height;
			float _xOffset = Mathf.Abs(_v - centerX);
			float _yOffset = Mathf.Abs(_u - centerY);
			
			
			
			//AICar在地图范围内，否则标志隐藏
			if(_xOffset < scaleX 
			   && _yOffset < scaleY)
			{
				_xOffset = _xOffset*1.5f/scaleX;
				_yOffset = _yOffset*1.5f/scaleY;
				// After rescaling, an offset of two thirds of the window half-size reaches 1, so a
				// marker is opaque at the centre and fully transparent from that point out to the
				// window edge.
				float alpha = 1 - (_xOffset > _yOffset ? _xOffset : _yOffset);
				GameHelper.SetActive(playerFlag[i],true);
				
				// Offsets map into -0.5..0.5 of the map quad, with x negated.
				float x = -0.5f * (_v - centerX) / scaleX;
				float y = 0.5f * (_u - centerY) / scaleY;
				playerFlag[i].transform.localPosition = new Vector3(x, y, 0.1f);
				
				playerFlag[i].renderer.material.SetColor("_Color",new Color(1,1,1,alpha));
			}
			else
			{
				GameHelper.SetActive(playerFlag[i],false);
			}
		}
	}
	
	private float angle_360(Vector3 from_, Vector3 to_)
	{
		
		Vector3 cross = Vector3.Cross(from_, to_);
		if(cross.z > 0)
			return Vector3.Angle(from_, to_);
		else
			return 360 - Vector3.Angle(from_, to_);
		
	}

	public void Show()
	{
		gameObject.SetActiveRecursively(true);
	}

	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
}
