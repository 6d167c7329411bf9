/*
 * Drives the menu camera. On load it moves to a fixed pose, installs a global touch filter that
 * drops touches over NGUI widgets, and starts a tween along a randomly chosen path; each finished
 * tween replays the black fade. ChangeState sets orbit distances, viewport, fade and tween for the
 * main menu, car view and car shop screens, and deactivates the camera object for any other
 * screen. OnDrag only records a yaw direction from the drag's horizontal sign.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
	private const float IDEAL_YAW_SPEED = -0.04f;
	public Camera nguiCamera;
	public TBOrbit cameraTBOrbit;
	public TapRecognizer cameraTapRecognizer;
	private Interpolator gameTime;
	public CameraPath[] cameraPaths;
	public MoveTween cameraMoveTween;	
	public BlackFadeInOutShader cameraFadeShader;
	public UISprite backGroundSprite;
	public UIWidget backGroundX;
	Rect resizedRect = new Rect(0, 0, 1, 1);	
	Vector3 cameraInitPos = new Vector3(444.1221f, 74.12337f, 269.4482f);
	Vector3 cameraInitRotation = new Vector3(11.03732f, 157.723f, 0f);
	Vector3 cameraViewPos = new Vector3(441.31f, 73.9f, 269.565f);
	Vector3 cameraViewRotation = new Vector3(2.1f, 156.362f, 356.94f);
	Vector3 cameraShopPos = new Vector3(441.31f, 73.9f, 269.565f);
	Vector3 cameraShopRotation = new Vector3(2.1f, 156.362f, 356.94f);
	float idealYawSpeed = IDEAL_YAW_SPEED;
	/// <summary>
	/// -1 means no path has been chosen yet, which makes MoveCameraRandom start with path 0.
	/// </summary>
	int lastCameraPath = -1;	
	float timeCameraFadeInOut = 0.2f;
	float timeCameraMoveTween = 7f;

	/// <summary>
	/// Returns true, letting FingerGestures handle the touch, only when a ray from the NGUI camera
	/// hits nothing on the NGUI layer within 400 units and no NGUI object is selected.
	/// </summary>
	bool ShouldProcessTouch(int fingerIndex, Vector2 position)
	{
		// don't allow touch events to be processed by the finger gestures system if the touch is over any NGUI elements:
     	if (nguiCamera == null) // no NGUI camera?
      		return true; // weird but ok

		// always use screen point (no conversion to world point needed)
		Ray ray = nguiCamera.ScreenPointToRay(position);
		// this will make sure no raycast into the NGUI world goes through
		float maxDistance = 400; // need to make sure the NGUI widget is within the max distance

		// always use a mask that only selects the NGUI layer:
		int mask = 1 << LayerMask.NameToLayer("NGUI");
		
		return !Physics.Raycast(ray, maxDistance, mask ) && UICamera.selectedObject == null;
	}

	void Awake()
	{
		// Replaces any inspector assignment with the MoveTween on this GameObject, whose finish
		// callback chains each move into a fade.
		cameraMoveTween = GetComponent<MoveTween>();
		cameraMoveTween.SetOnFinished(new EventDelegate(CameraMoveEnd));
		if (cameraFadeShader){
			cameraFadeShader.SetOnFinished(new EventDelegate(CameraFadeEnd));
		}

		transform.position = cameraInitPos;
		transform.localEulerAngles = cameraInitRotation;

		// A near-instant linear 0-to-1 interpolator; ChangeState re-initialises it to 0.5 seconds
		// on every state change.
		gameTime = Interpolator.CREATE(Interpolator.EaseType.Linear,
										0f, 1f, 0.0001f);

		GameHelper.SetActive(cameraFadeShader.gameObject, true);
		
	}
	
	void Start()
	{		
		FingerGestures.GlobalTouchFilter = new FingerGestures.GlobalTouchFilterDelegate(ShouldProcessTouch);
		
		GameHelper.SetActive(cameraFadeShader.gameObject, true);

		cameraTBOrbit.maxDistance = 6f;
		cameraTBOrbit.minDistance = 3.5f;
		
		gameObject.SetActiveRecursively(true);
		GameHelper.SetActive(cameraFadeShader.gameObject, true);
		cameraFadeShader.Init(0.0f, 1f, timeCameraFadeInOut);
		
		MoveCameraRandom();
		cameraMoveTween.enabled = true;
		cameraTBOrbit.enabled = false;

	}

	public void MoveCameraRandom()
	{

			
		int n = cameraPaths.Length;		
		// Random.Range with ints excludes n, so i is 0..n-1. With 3 paths, last 2 and a roll of 2,
		// i becomes (2+1)%3 = 0, so with more than one path none repeats back to back.
		int i = Random.Range(0, n);
		if (lastCameraPath == -1) i = 0;
		if (i == lastCameraPath)
			i = (i + 1) % n;
		lastCameraPath = i;
		
		cameraMoveTween.Reset(cameraPaths[i].path, timeCameraMoveTween, 0.4f);
		
		
	}
	
	void CameraMoveEnd()
	{
			
		// Runs as the tween's finish callback and replays the same 0.2 second fade as Start.
		if (cameraFadeShader){
			GameHelper.SetActive(cameraFadeShader.gameObject, true);
			cameraFadeShader.Init(0.0f, 1f, timeCameraFadeInOut);
		}
	
	}
	
	void CameraFadeEnd()
	{
	}
		
	void Update()
	{

	}

	void LateUpdate()
	{



	}


	public void ChangeState(UIState preState, UIState state)
	{		
		gameTime.Init(0f, 1f, 0.5f);			
		if (state is UIMainMenuState)		
		{
			cameraTBOrbit.maxDistance = 6f;
			cameraTBOrbit.minDistance = 3.5f;
			
			gameObject.SetActiveRecursively(true);
			// resizedRect is the full screen.
			camera.rect = resizedRect;
			GameHelper.SetActive(cameraFadeShader.gameObject, true);
			cameraFadeShader.Init(0.0f, 1f, timeCameraFadeInOut);
			
			cameraMoveTween.enabled = true;
			cameraTBOrbit.enabled = false;
		}
		else if (state is UIViewCarState)
		{
			
			
			// Car view widens the orbit range to 5-10 and, unlike the other two states, leaves
			// cameraTBOrbit.enabled unchanged.
			cameraTBOrbit.maxDistance = 10f;
			cameraTBOrbit.minDistance = 5f;
									
			gameObject.SetActiveRecursively(true);
			GameHelper.SetActive(cameraFadeShader.gameObject, false);
			camera.rect = new Rect(0, 0, 1, 1);
			
			cameraMoveTween.enabled = false;
			
			
			// Only arriving from the main menu runs the fade here, with Init's first two arguments
			// swapped, and snaps gameTime to its end.
			if (preState != null){
				if (preState is UIMainMenuState){
					gameTime.SetToEnd();
					GameHelper.SetActive(cameraFadeShader.gameObject, true);
					cameraFadeShader.Init(1.0f, 0f, timeCameraFadeInOut);					
				}							
			}
	
		}		
		else if (state is UICarShopState)
		{
			cameraTBOrbit.maxDistance = 6f;
			cameraTBOrbit.minDistance = 3.5f;
			
			gameObject.SetActiveRecursively(true);
			GameHelper.SetActive(cameraFadeShader.gameObject, true);
			cameraFadeShader.Init(0.0f, 1f, timeCameraFadeInOut);
			
			camera.rect = new Rect(0, 0, 1, 1);
			cameraMoveTween.enabled = false;
			
			cameraTBOrbit.enabled = false;
		}
		else {GameHelper.SetActive(gameObject, false);}	
		
	}
	
	void OnDrag(DragGesture gesture)
	{
			float deltaX = gesture.DeltaMove.x * cameraTBOrbit.yawSensitivity * 0.02f;
			
		// Only the sign of deltaX matters: a leftward drag stores +0.04, a rightward one -0.04,
		// and a zero delta keeps the previous value.
		if (deltaX < 0){
			idealYawSpeed = -IDEAL_YAW_SPEED;
			
		}		
		else if (deltaX > 0){			 
			idealYawSpeed = IDEAL_YAW_SPEED;
		}
    }

	#region FINGER GESTURES HANDLER	
	void OnTap(TapGesture gesture)
	{}
	#endregion
}
