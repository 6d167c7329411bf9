using UnityEngine;

// Global settings: car count (set by DataLoader from carInit), level unlock gates, experience
// thresholds, per-car shadow sizes and the physics layers of the race scenes.
public static class Var
{
    public static int MAX_CAR_COUNT = 0;
    public static bool PURCHASE_IMMEDIATELY = false;
    public static Color buttonDefaultColor = Color.white;

    // Parallel arrays: level NeedUnlockLevel[i] opens only with UnLockStar[i] stars in total.
    public static int[] NeedUnlockLevel = { 6, 11 };
    public static int[] UnLockStar = { 9, 24 };

    public static int[] PerLevelRequiredExp = { 0, 100, 300, 600, 1000, 1500, 2100, 2800, 3600, 4500 };

    // One entry per car index: projector aspect ratio and orthographic size, shadow plane scale.
    public static Vector2[] ShadowProjectorParameters = { new Vector2(1.8f, 1.2f), new Vector2(1.8f, 1.25f), new Vector2(1.9f, 1.3f), new Vector2(2f, 1.3f) };
    public static Vector3[] ShadowPlaneScales = { new Vector3(2f, 1f, 4.2f), new Vector3(2f, 1f, 4.4f), new Vector3(2.1f, 1f, 4.6f), new Vector3(2.2f, 1f, 4.6f) };

    public static int LAYER_Road = 8;
    public static int LAYER_RoadSide = 9;
    public static int LAYER_Terrain = 10;
    public static int LAYER_Car = 11;
    public static int LAYER_CarDamage = 12;
    public static int LAYER_Brake = 13;
}
