using UnityEngine;

// Scene-wide configuration: the car prefabs (cars, matched to the car table by index), the AI
// racers of the current level, the garage and race flares and the effect prefabs.
public class XGameConfigs : MonoBehaviour
{
    public static XGameConfigs instance;
    public static float[] CarShowOffsetY;

    public DataCar[] cars;
    public Racer[] Racers;

    public Flare flareGarageFront;
    public Flare flareGarageRear;
    public Flare flareSceneRear;
    public float flareSceneRearBrightness = 1f;

    public GameObject FX_ShadowProjector;
    public GameObject FX_ShadowPlane;
    public GameObject FX_PlayerDirt;
    public GameObject FX_AIDirt;
    public GameObject FX_tailLightPrefab;
    public GameObject FX_NOS;
    public GameObject FX_SuperNOS;

    public class Racer
    {
        public string name;
        public int carIndex;
        public int topSpdLevel;
        public int accLevel;
        public int nosSpdLevel;
        public int handleLevel;
        public int carColorIndex;
    }

    void Awake()
    {
        instance = this;
    }

    // The car table row with the prefabs of the configured car of the same index; null past the
    // table, which UserCarData answers with neutral values.
    public DataCar GetDataCar(int carIndex)
    {
        DataCar[] datas = DataLoader.GetCarDatas();
        if (carIndex < 0 || carIndex >= datas.Length)
        {
            return null;
        }
        DataCar data = datas[carIndex];
        for (int i = 0; i < cars.Length; i++)
        {
            if (cars[i].index == carIndex)
            {
                data.standard = cars[i].standard;
                data.lowpoly = cars[i].lowpoly;
                data.JumpCar = cars[i].JumpCar;
            }
        }
        return data;
    }
}
