/*
 * Rebuilds a fixed set of seven runtime objects in one call. Generate first destroys any live
 * objects whose names match the prefab fields. It then instantiates each prefab and renames the
 * copy to the prefab's name, so a later ClearScene can find it by name. Last, it wires references
 * between the copies. AssignParamters reads the obj* fields that Generate fills, so it must run
 * after Generate. The wiring links the game camera to a 3D UI camera under the root, sets the
 * root's GameScene map and arrow, and resets the active state of several 2D UI branches.
 */
using UnityEngine;

public class SceneOneKeyGenerate : MonoBehaviour
{
    /// <summary>
    /// The paths below are resolved from the instantiated root with FindChild, so they must match
    /// the root prefab's hierarchy exactly.
    /// </summary>
    private const string Camera3DInRoot = "UIGameRoot3D/CameraUI3D";
    /// <summary>
    /// Scene-wide object names, tried in order (HT first, then SD) when choosing the ArrowBase.
    /// </summary>
    private const string ArrowInSceneHT = "HT_jianTou_01";
    private const string ArrowInSceneSD = "SD_jianTou_01";

    private const string GameRoot2D = "UIGameRoot2D";
    private const string OpenChestCam = "OpenChestCam";
    private const string Camera2D = "UIGameRoot2D/cameraUI2D";
    private const string Ingame2D = "UIGameRoot2D/InGameUI";
    private const string WaterManager = "UIGameRoot2D/InGameUI/WaterManager";

    /// <summary>
    /// Prefabs to instantiate. Their names are also the lookup keys in ClearScene, so any live
    /// object with the same name is treated as an earlier copy.
    /// </summary>
    public GameObject UIRoot;
    public GameObject GameCamera;
    public GameObject SkidMarkManager;
    public GameObject Audio;
    public GameObject Spawnner;
    public GameObject _Global;
    public GameObject FingerGesture;

    /// <summary>
    /// Live copies created by Generate. AssignParamters dereferences them, so they must be set by
    /// Generate before it runs.
    /// </summary>
    private GameObject objRoot;
    private GameObject objCam;
    private GameObject objSkid;
    private GameObject objAudio;
    private GameObject objSpaw;
    private GameObject objGlobal;
    private GameObject objFinger;

    /// <summary>
    /// Counts prefabs with no matching live object during one ClearScene pass; it is reset at the
    /// start of each call.
    /// </summary>
    private int FailedTime = 0;

	/// <summary>
	/// Each block finds only an active object and destroys just the first match for a name, so
	/// extra same-named copies survive. On a fresh scene every lookup fails and the count reaches
	/// 7; this is logged but does not stop Generate. DestroyImmediate removes the old copy at once
	/// rather than at the end of the frame.
	/// </summary>
	public void ClearScene()
    {
        FailedTime = 0;
        if( GameObject.Find( UIRoot.name ) )
        {
            DestroyImmediate( GameObject.Find( UIRoot.name ) );
            Debug.Log( "UIRoot Destroy Finish!" );
        }
        else
        {
            Debug.LogError( "UIRoot Destroy Failed!" );
            FailedTime++;
        }

        if ( GameObject.Find( GameCamera.name ) )
        {
            DestroyImmediate( GameObject.Find( GameCamera.name ) );
            Debug.Log( "GameCamera Destroy Finish!" );
        }
        else
        {
            Debug.LogError( "GameCamera Destroy Failed!" );
            FailedTime++;
        }

        if ( GameObject.Find( SkidMarkManager.name ) )
        {
            DestroyImmediate( GameObject.Find( SkidMarkManager.name ) );
            Debug.Log( "SkidMarkManager Destroy Finish!" );
        }
        else
        {
            Debug.LogError( "SkidMarkManager Destroy Failed!" );
            FailedTime++;
        }

        if ( GameObject.Find( Audio.name ) )
        {
            DestroyImmediate( GameObject.Find( Audio.name ) );
            Debug.Log( "Audio Destroy Finish!" );
        }
        else
        {
            Debug.LogError( "Audio Destroy Failed!" );
            FailedTime++;
        }

        if ( GameObject.Find( Spawnner.name ) )
        {
            DestroyImmediate( GameObject.Find( Spawnner.name ) );
            Debug.Log( "Spawnner Destroy Finish!" );
        }
        else
        {
            Debug.LogError( "Spawnner Destroy Failed!" );
            FailedTime++;
        }

        if ( GameObject.Find( _Global.name ) )
        {
            DestroyImmediate( GameObject.Find( _Global.name ) );
            Debug.Log( "_Global Destroy Finish!" );
        }
        else
        {
            Debug.LogError( "_Global Destroy Failed!" );
            FailedTime++;
        }

        if ( GameObject.Find( FingerGesture.name ) )
        {
            DestroyImmediate( GameObject.Find( FingerGesture.name ) );
            Debug.Log( "FingerGesture Destroy Finish!" );
        }
        else
        {
            Debug.LogError( "FingerGesture Destroy Failed!" );
            FailedTime++;
        }

        // For example, if only the UIRoot and Audio copies were absent, FailedTime is 2 and
        // "Failed 2 Times" is logged.
        if ( FailedTime > 0 )
            Debug.LogError( "Failed " + FailedTime.ToString() + " Times" );
    }

    /// <summary>
    /// Order matters: clearing first keeps a second same-named copy from appearing, and assigning
    /// last needs every obj* field set.
    /// </summary>
    public void Generate()
    {
        ClearScene();

        // Matching the prefab name is what lets the next ClearScene find and remove this copy.
        objRoot = Instantiate( UIRoot ) as GameObject;
        objRoot.name = UIRoot.name; //remove "(Clone)"

        objCam = Instantiate( GameCamera ) as GameObject;
        objCam.name = GameCamera.name; //remove "(Clone)"

        objSkid = Instantiate( SkidMarkManager ) as GameObject;
        objSkid.name = SkidMarkManager.name; //remove "(Clone)"

        objAudio = Instantiate( Audio ) as GameObject;
        objAudio.name = Audio.name; //remove "(Clone)"
        
        objSpaw = Instantiate( Spawnner ) as GameObject;
        objSpaw.name = Spawnner.name; //remove "(Clone)"
        
        objGlobal = Instantiate( _Global ) as GameObject;
        objGlobal.name = _Global.name; //remove "(Clone)"
        
        objFinger = Instantiate( FingerGesture ) as GameObject;
        objFinger.name = FingerGesture.name; //remove "(Clone)"

        AssignParamters();
    }

    /// <summary>
    /// Needs objCam and objRoot set and at least one child under this object. If FindChild returns
    /// null for any path, the method stops with an exception partway through the wiring.
    /// </summary>
    public void AssignParamters()
    {
        //ASSIGN Camera3D IN UIROOT TO GameCamera
        objCam.GetComponent<XCarCamera>().uiCamera3D = objRoot.transform.FindChild( Camera3DInRoot ).camera;

        //ASSIGN Map In Scene TO UIRoot
        transform.GetChild(0).position = Vector3.zero;
        // This object's first child, moved to the world origin just above, becomes the map base,
        // so child order decides which object is used.
        objRoot.GetComponent<GameScene>().MapBase = transform.GetChild(0).gameObject;


        //ASSIGN Arrow In Scene TO UIRoot
        if ( GameObject.Find( ArrowInSceneHT ) )
        {
            // HT takes precedence; the SD object is used only when no active HT arrow is found.
            objRoot.GetComponent<GameScene>().ArrowBase = GameObject.Find( ArrowInSceneHT );
        }
        else if ( GameObject.Find( ArrowInSceneSD ) )
        {
            objRoot.GetComponent<GameScene>().ArrowBase = GameObject.Find( ArrowInSceneSD );
        }
        else
        {
            // ArrowBase is left unchanged and the remaining wiring still runs.
            Debug.LogError( "ArrowBase Not Found!!!" );
        }

        //ASSIGN OpenChestCam IN UIROOT TO INACTIVE
        objRoot.transform.FindChild( OpenChestCam ).gameObject.active = false;
        // The whole 2D root and its subtree are switched off first. The next lines re-enable only
        // the root itself plus its camera and in-game branches, so other 2D branches stay
        // inactive. Reversing this order would switch everything back off.
        objRoot.transform.FindChild( GameRoot2D ).gameObject.SetActiveRecursively( false );

        //FIX 2D UI INACTIVE (KEEP ACTIVE) 
        objRoot.transform.FindChild( GameRoot2D ).gameObject.active = true;
        // Recursive activation turns on each branch's entire subtree, including any children that
        // were inactive in the prefab.
        objRoot.transform.FindChild( Camera2D ).gameObject.SetActiveRecursively( true );
        objRoot.transform.FindChild( Ingame2D ).gameObject.SetActiveRecursively( true );

        //FIX WaterManger UI INACTIVE (KEEP ACTIVE) 
        objRoot.transform.FindChild( WaterManager ).gameObject.SetActiveRecursively( false );
        objRoot.transform.FindChild( WaterManager ).gameObject.active = true;
    }
}
