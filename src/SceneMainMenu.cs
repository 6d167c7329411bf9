/*
 * Runs the main menu car showroom. It answers named tasks and events from the UI state manager and
 * forwards state changes to cameraMove. On first use it creates one inactive instance per car
 * prefab under carCreatePos. Showing a car moves that instance to carShowPos and sets up its
 * flares, garage reflection map, light probes and saved paint colour. The static carIndex is the
 * base for stepping through cars.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneMainMenu : UIStateManager
{
    public CameraMove cameraMove;
    public XGameConfigs xGameConfigs;
    public GameObject carShowPos;
    public GameObject carCreatePos;
    private GameObject[] CarsToShow;
    private DataCar[] carPrefabs;

    public Cubemap carBodyCubeMapGarage;
    public GameObject carShowing;
    ShaderReaderNew carBodyShaderReader;

    /// <summary>
    /// Stays -1 until a car is shown. As a static field it keeps its value across instances and
    /// scene reloads.
    /// </summary>
    public static int carIndex = -1;
    private static bool isFeatureViewShowed = false;

    private static Dictionary<string, int> db;
    // Use this for initialization
    public override void Init()
    {
        // The component disables itself, so its Update does not run until something enables it
        // again.
        this.enabled = false;

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnStateChange(UIState preState, UIState currentState)
    {
        if (cameraMove != null)
            cameraMove.ChangeState(preState, currentState);
    }

    
    public override void DispatchEvent(string eventName, int id)
    {
        // Only the btDailyBonus event with id 0 or -1 is handled. It stops the top bar animation
        // and opens the daily bonus dialog.
        if (id == 0 || id == -1)
        {
            if (eventName != null && eventName.Equals("btDailyBonus"))
            {
                Singleton<UITopBar>.Instance.PlayAnimation(false);
                ShowDialog(DailyBonusManager.DialogName);
            }
        }
    }

    public override void RunFunction(string taskName, int taskId, params object[] extra)
    {
        Debug.Log("==== run function: " + taskName + " taskid: " + taskId);
        switch (taskName)
        {
            case "ChangeCarColor":
                ChangeCarColor(taskId);
                break;
            case "ShowCar":
                ShowCar(taskId);
                break;
            case "ChangeCar":
                // taskId is a step from the current car. Any negative result goes to the last car,
                // and any result at or past MAX_CAR_COUNT goes to car 0. For example, with 10
                // cars, stepping -1 from 0 gives 9 and +1 from 9 gives 0.
                int nextIndex = carIndex + taskId;
                if (nextIndex < 0)
                {
                    nextIndex = Var.MAX_CAR_COUNT - 1;
                }
                else if (nextIndex >= Var.MAX_CAR_COUNT)
                {
                    nextIndex = 0;
                }

                ShowCar(nextIndex);
                break;
        }
    }

    public override void Update()
    {
        base.Update();

        if (!isFeatureViewShowed)
        {
        }
    }

    //展示第index辆车
    public void ShowCar(int carIndex)
    {
        // Car instances are created lazily, on the first ShowCar call.
        if (CarsToShow == null)
        {
            CreateCar();
        }


        // The parameter hides the static field of the same name, so the class name is needed to
        // store it.
        SceneMainMenu.carIndex = carIndex;
        // A car already under carShowPos is first sent back to the create position. At this point
        // carShowing still refers to that previous car.
        if (carShowPos.transform.childCount > 0)
        {
            DestroyCar();
        }
        carShowing = CarsToShow[carIndex];
        carShowing.transform.parent = carShowPos.transform;
        carShowing.transform.localPosition = Vector3.zero;
        carShowing.transform.localRotation = Quaternion.identity;
        carShowing.SetActiveRecursively(true);

        // Each car prefab must have lights/lightFL, lightFR, lightRL and lightRR, each with
        // LensFlare and LensFlareSensor. A missing one causes a null reference below.
        Transform FL = carShowing.transform.FindChild("lights/lightFL");
        Transform FR = carShowing.transform.FindChild("lights/lightFR");
        Transform RL = carShowing.transform.FindChild("lights/lightRL");
        Transform RR = carShowing.transform.FindChild("lights/lightRR");


        LensFlare FLFlare = FL.GetComponent<LensFlare>();
        LensFlare FRFlare = FR.GetComponent<LensFlare>();
        LensFlare RLFlare = RL.GetComponent<LensFlare>();
        LensFlare RRFlare = RR.GetComponent<LensFlare>();

        FLFlare.flare = XGameConfigs.instance.flareGarageFront;
        FRFlare.flare = XGameConfigs.instance.flareGarageFront;
        RLFlare.flare = XGameConfigs.instance.flareGarageRear;
        RRFlare.flare = XGameConfigs.instance.flareGarageRear;

        LensFlareSensor FLFlareSensor = FL.GetComponent<LensFlareSensor>();
        LensFlareSensor FRFlareSensor = FR.GetComponent<LensFlareSensor>();
        LensFlareSensor RLFlareSensor = RL.GetComponent<LensFlareSensor>();
        LensFlareSensor RRFlareSensor = RR.GetComponent<LensFlareSensor>();

        FLFlareSensor.maxBrightness = 0.8f;
        FRFlareSensor.maxBrightness = 0.8f;
        RLFlareSensor.maxBrightness = 0.8f;
        RRFlareSensor.maxBrightness = 0.8f;

        Transform Body = carShowing.transform.FindChild("body");
        // renderer.material makes a per-object copy, so the garage cube map is set only on this
        // car's body.
        Body.renderer.material.SetTexture("_Cube", carBodyCubeMapGarage);
        Transform Other = carShowing.transform.FindChild("other");
        if (Other)
        {
            Other.renderer.material.SetTexture("_Cube", carBodyCubeMapGarage);
        }
        Transform[] children = GameHelper.GetChildren(carShowing.transform);
        for (int i = 0; i < children.Length; i++)
        {
            MeshRenderer mr = children[i].GetComponent<MeshRenderer>();
            if (mr)
            {
                mr.useLightProbes = true;
            }
        }

        carBodyShaderReader = Body.GetComponent<ShaderReaderNew>();
        // If the body has no ShaderReaderNew, one is added so that ChangeCarColor has a target.
        if (carBodyShaderReader == null && Body != null)
        {
            carBodyShaderReader = Body.gameObject.AddComponent<ShaderReaderNew>();
        }

        // Restores this car's saved paint colour index.
        UserCarData car = GamePreferences.Instance.GetUserCarData(carIndex);
        ChangeCarColor(car.ColorIndex);
    }

    public void ChangeCarColor(int colorIndex)
    {
        // Does nothing until a car with a shader reader is being shown.
        if (carShowing == null || carBodyShaderReader == null)
            return;
        carBodyShaderReader.SetColorIndex(colorIndex, true);
        carBodyShaderReader.SetLightScale(1.5f);
    }

    public void DestroyCar()
    {
        int i = 0;
        carShowing.transform.parent = carCreatePos.transform;
        // With i fixed at 0, the offset is -(Length/2)×3 units along the car's right axis. For 7
        // cars, the integer division gives 3, so the offset is -9 units.
        carShowing.transform.localPosition = Vector3.zero + carShowing.transform.right * (i - CarsToShow.Length / 2) * 3.0f;
        carShowing.SetActiveRecursively(false);
    }

    public void CreateCar()
    {
        carPrefabs = xGameConfigs.cars;
        CarsToShow = new GameObject[carPrefabs.Length];
        for (int i = 0; i < carPrefabs.Length; i++)
        {
            GameObject carPrefab = (GameObject)carPrefabs[i].standard;
            carShowing = GameHelper.CreateGameObject(carPrefab, carCreatePos.transform, "carShowing");
            // Slots are filled by each prefab's index field, not by loop order. Indexes that
            // repeat or skip values leave slots null or overwrite them.
            CarsToShow[carPrefabs[i].index] = carShowing;
            carShowing.SetActiveRecursively(false);

            

        }
    }

}
