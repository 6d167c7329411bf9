/*
 * Moves the main menu camera between fixed poses for title, car select, car view and upgrade, and
 * in each mode enables or disables the orbit, move tween and small-rotation components. In title
 * mode the camera follows one of cameraPaths. When that tween ends, CameraMoveEnd starts a fade
 * from 0 to 1. CameraFadeEnd then fades back from 1 to 0 while either starting another path or
 * jumping to the shop pose, and it hides the fade object once the fade back has finished. Start
 * wires these two callbacks, so the cycle only works after Start has run.
 */
using UnityEngine;

//this script is on the main camera in MainMenu scene

public class MainMenuCamera : MonoBehaviour
{

    public TBOrbit cameraTBOrbit;
    public TapRecognizer cameraTapRecognizer;
    public MoveTween cameraMoveTween;
    public CameraSmallAngleRotate smallrotate;

    /// <summary>
    /// Re-initialised to run from 0 to 1 over 0.5 s whenever title or car view mode is entered.
    /// </summary>
    private Interpolator gameTime;

    // initial camera position
    private Vector3 cameraInitPos = new Vector3(198.0958f, 0.5744588f, -105.2319f);
    // initial camera rotation
    private Vector3 cameraInitRotation = new Vector3(7.717385f, 493.7277f, 0.2163727f);

    //camera position when only have mesh
    private Vector3 cameraViewPos = new Vector3(196.8627f, 1.894871f, -102.8999f);
    //camera rotation when only have mesh
    private Vector3 cameraViewRotation = new Vector3(10.27038f, 137.9516f, 0.1924133f);

    //camera position when change car.
    private Vector3 cameraShopPos = new Vector3(196.8627f, 1.894871f, -102.8999f);
    //camera rotation when change car.
    private Vector3 cameraShopRotation = new Vector3(10.27038f, 137.9516f, 0.1924133f);
    //camera position when upgrade car 
    private Vector3 cameraUpgradePos = new Vector3(196.3495f, 2.061419f, -102.051f);
    //camera rotation when upgrade car 
    private Vector3 cameraUpgradeRotation = new Vector3(10.27038f, 127.81f, 0.1924058f);

    //ideal turn speed of camera when stay in main menu
    private const float IDEAL_YAW_SPEED = -0.04f;
    private float idealYawSpeed = IDEAL_YAW_SPEED;

    /// <summary>
    /// -1 means no path has been used yet, which forces the first MoveCameraRandom call to take
    /// path 0.
    /// </summary>
    private int lastCameraPath = -1;

    public BlackFadeInOutShader cameraFadeShader;
    public CameraPath[] cameraPaths;

    /// <summary>
    /// Seconds for each half of the fade, and for one pass along a camera path.
    /// </summary>
    private float timeCameraFadeInOut = 0.2f;
    private float timeCameraMoveTween = 7.0f;

    private Transform tr;

    private void Awake()
    {
        tr = transform;
        gameTime = Interpolator.CREATE(Interpolator.EaseType.Linear, 0, 1, 0.0001f);

    }

    // Use this for initialization
    void Start()
    {
        // The camera begins at the title pose with orbit control and the path tween both off.
        cameraTBOrbit.enabled = false;
        tr.position = cameraInitPos;
        tr.eulerAngles = cameraInitRotation;
        // The fade shader is optional, so without it a finished path move leads nowhere and the
        // path cycle stops.
        cameraMoveTween.SetOnFinished(new EventDelegate(CameraMoveEnd));
        if (cameraFadeShader)
        {
            cameraFadeShader.SetOnFinished(new EventDelegate(CameraFadeEnd));
        }
        cameraMoveTween.enabled = false;
    }

    public void MoveCameraRandom()
    {
        int pathcount = cameraPaths.Length;
        // Random.Range with int arguments excludes the upper bound, so pathIndex is in 0 to
        // pathcount-1.
        int pathIndex = Random.Range(0, pathcount);
        if (lastCameraPath == -1) { pathIndex = 0; }
        // Avoids repeating the last path. With 3 paths, last path 2 and a roll of 2, the index
        // becomes (2+1)%3 = 0. With a single path it stays 0.
        if (pathIndex == lastCameraPath) { pathIndex = (pathIndex + 1) % pathcount; }
        lastCameraPath = pathIndex;
        cameraMoveTween.Reset(cameraPaths[pathIndex].path, timeCameraMoveTween, 0.4f);
    }

    void CameraMoveEnd()
    {
        if (cameraFadeShader)
        {
            GameHelper.SetActive(cameraFadeShader.gameObject, true);
            // Fades alpha from 0 to 1 over 0.2 s. When that fade finishes, CameraFadeEnd runs.
            cameraFadeShader.Init(0, 1, timeCameraFadeInOut);
        }
    }

    void CameraFadeEnd()
    {
        // An alpha near 0 means the 1-to-0 pass just ended, so the overlay is hidden. Otherwise
        // the 0-to-1 pass ended: the reverse pass starts and the camera is repositioned while the
        // overlay is at full alpha.
        if (cameraFadeShader.alpha <= 0.001f)
        {
            GameHelper.SetActive(cameraFadeShader.gameObject, false);
        }
        else
        {
            cameraFadeShader.Init(1, 0, timeCameraFadeInOut);

            MainMenuState state = UIMainMenuController.instance.NowState;
            // Title state starts the next random path and car select jumps to the shop pose. Any
            // other state leaves the camera where it is.
            if (state == MainMenuState.Title)
            {
                MoveCameraRandom();
            }
            else if (state == MainMenuState.CarSelect)
            {
                transform.position = cameraShopPos;
                transform.localEulerAngles = cameraShopRotation;
                ToCarSelectModeNew();
            }
        }
    }

    public void ToTitleMode()
    {
        gameTime.Init(0, 1, 0.5f);
        // Orbit zoom range per mode: 3.5 to 6 here, and 6.5 to 11 in car view mode.
        cameraTBOrbit.maxDistance = 6;
        cameraTBOrbit.minDistance = 3.5f;
        // Reactivates the camera object and all of its children before the components are
        // reconfigured.
        gameObject.SetActiveRecursively(true);
        GameHelper.SetActive(cameraFadeShader.gameObject, true);
        cameraFadeShader.Init(0, 1, timeCameraFadeInOut);
        tr.position = cameraInitPos;
        tr.eulerAngles = cameraInitRotation;
        cameraMoveTween.enabled = false;
        cameraTBOrbit.enabled = false;
    }

    public void ToCarSelectMode()
    {
        gameObject.SetActiveRecursively(true);
        cameraMoveTween.enabled = false;
        cameraTBOrbit.enabled = true;
        smallrotate.enabled = false;
    }

    public void ToCarViewMode()
    {
        gameTime.Init(0, 1, 0.5f);
        cameraTBOrbit.maxDistance = 11;
        cameraTBOrbit.minDistance = 6.5f;
        gameObject.SetActiveRecursively(true);
        GameHelper.SetActive(cameraFadeShader.gameObject, false);
        cameraMoveTween.enabled = false;
        cameraTBOrbit.enabled = true;
        transform.position = cameraViewPos;
        transform.eulerAngles = cameraViewRotation;
    }

    // for new main menu ui
    public void ToTitleModeNew()
    {
        // Unlike ToTitleMode, this leaves the fade overlay and orbit distances untouched and turns
        // the small rotation back on.
        transform.position = cameraInitPos;
        transform.eulerAngles = cameraInitRotation;
        cameraMoveTween.enabled = false;
        cameraTBOrbit.enabled = false;
        smallrotate.enabled = true;
    }

    // for new main menu ui
    public void ToCarSelectModeNew()
    {
        tr.position = cameraShopPos;
        tr.eulerAngles = cameraShopRotation;
        cameraMoveTween.enabled = false;
        cameraTBOrbit.enabled = true;
        smallrotate.enabled = false;
        // The orbit is re-initialised last, once the shop pose is set and the component is
        // enabled.
        cameraTBOrbit.Init();
    }

    // for new main menu ui
    public void ToCarViewModeNew()
    {
        // Keeps the current pose and only hands control to the orbit component.
        cameraMoveTween.enabled = false;
        cameraTBOrbit.enabled = true;
        smallrotate.enabled = false;
    }

    // for new main menu ui
    public void ToCarUpgradeMode()
    {
        // Sets the pose only. The enabled state of each component stays as the previous mode left
        // it.
        transform.position = cameraUpgradePos;
        transform.eulerAngles = cameraUpgradeRotation;
    }
}
