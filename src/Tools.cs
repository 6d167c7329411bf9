/*
 * Debug helpers for adjusting game speed and inspecting the scene. Keypad keys set Time.timeScale
 * to fixed presets, while PageUp and PageDown step a tracked TimeScale field by 0.5 and apply it.
 * The presets write Time.timeScale directly without updating TimeScale, so the next step starts
 * from the tracked value, not from the preset. Other public methods log a ground mesh extent, lay
 * out a row of car prefabs, and toggle a set of named 2D UI branches.
 */
using UnityEngine;

public class Tools : MonoBehaviour
{
    /// <summary>
    /// Tracked speed used by the step methods; it starts at 1 in Awake, and the steps keep it
    /// between 0.5 and 5.5.
    /// </summary>
    public float TimeScale;
    public GameObject Ground;

    private void Awake()
    {
        TimeScale = 1;
    }

    public void AddTimeScale()
    {
        // The bound is strict: from 5.5 the next step would reach 6, so it is refused, and 5.5 is
        // the top.
        if(TimeScale + 0.5f < 6)
        {
            TimeScale += 0.5f;
            Time.timeScale = TimeScale;
        }
    }

    public void MinusTimeScale()
    {
        // From 0.5 the step would reach 0, which is refused, so stepping down never pauses the
        // game.
        if(TimeScale - 0.5f > 0)
        {
            TimeScale -= 0.5f;
            Time.timeScale = TimeScale;
        }
    }

    private void Update()
    {
        // Example: after Keypad4 sets 10, pressing PageUp while TimeScale is still 1 sets
        // Time.timeScale to 1.5, so the game slows down.
        if(Input.GetKeyDown(KeyCode.Keypad1))
        {
            Time.timeScale = 1;
        }

        if(Input.GetKeyDown(KeyCode.Keypad2))
        {
            Time.timeScale = 2;
        }

        if(Input.GetKeyDown(KeyCode.Keypad3))
        {
            Time.timeScale = 5;
        }

        if(Input.GetKeyDown(KeyCode.Keypad4))
        {
            Time.timeScale = 10;
        }

        if(Input.GetKeyDown(KeyCode.PageUp))
        {
            AddTimeScale();
        }

        if(Input.GetKeyDown(KeyCode.PageDown))
        {
            MinusTimeScale();
        }
    }

    public void GetMeshHighestPoint()
    {
        // Logs half the mesh's local-space bounds depth along z.
        Debug.Log(Ground.GetComponent<MeshFilter>().mesh.bounds.extents.z);
    }

    /// <summary>
    /// Places each car to the left (negative x) of the previous one, starting at a fixed site, with
    /// a 0.5 gap added to the spacing.
    /// </summary>
    public void PutALLCarInScene()
    {
        string prefabLoc;
        float addition = 0;
        Vector3 posStartSite = new Vector3(537, 71, 278);
        Vector3 posLastSite = posStartSite;

        float distance = 0.5f;

        for(int i = 0; i < Var.MAX_CAR_COUNT; ++i)
        {
            // Index 9 maps to jy10; the others take a "jy0" prefix plus i+1, so i = 0 gives jy01.
            if(i != 9)
                prefabLoc = "Assets/Prefabs/car/jy0" + (i + 1).ToString() + ".prefab";
            else
                prefabLoc = "Assets/Prefabs/car/jy10.prefab";

            Debug.Log(Resources.LoadAssetAtPath(prefabLoc, typeof(UnityEngine.Object)));

            GameObject prefab = (GameObject)Resources.LoadAssetAtPath(prefabLoc, typeof(GameObject));
            GameObject car = Instantiate(prefab) as GameObject;
            if(i == 0)
            {
                car.transform.position = posStartSite;
                car.transform.eulerAngles = Vector3.zero;
                addition = car.transform.FindChild("car").FindChild("body").GetComponent<MeshFilter>().mesh.bounds.size.x;
            }
            else
            {
                // The offset is the gap plus both body widths. For example, a previous width of 4
                // and a current width of 5 place this car 9.5 units left of the previous one.
                car.transform.position = posLastSite - Vector3.right * (distance + addition + car.transform.FindChild("car").FindChild("body").GetComponent<MeshFilter>().mesh.bounds.size.x);
                car.transform.eulerAngles = Vector3.zero;
                addition = car.transform.FindChild("car").FindChild("body").GetComponent<MeshFilter>().mesh.bounds.size.x;
            }
            // Carries each placed car's position into the next iteration, along with addition set
            // above.
            posLastSite = car.transform.position;
        }
    }

    /// <summary>
    /// Flips each named child's active state and applies the new state to its whole subtree, so a
    /// second call restores the top-level states.
    /// </summary>
    public void HideUnUseUI()
    {
        Transform root = GameObject.Find("UIGameRoot2D").transform;
        root.FindChild("AICarControl").gameObject.SetActiveRecursively(!root.FindChild("AICarControl").gameObject.active);
        root.FindChild("EliminationCountDown").gameObject.SetActiveRecursively(!root.FindChild("EliminationCountDown").gameObject.active);
        root.FindChild("EliminationInfo").gameObject.SetActiveRecursively(!root.FindChild("EliminationInfo").gameObject.active);
        root.FindChild("GameOverMenu").gameObject.SetActiveRecursively(!root.FindChild("GameOverMenu").gameObject.active);
        root.FindChild("gameOverWhiteMask").gameObject.SetActiveRecursively(!root.FindChild("gameOverWhiteMask").gameObject.active);
        root.FindChild("LicenseCountDown").gameObject.SetActiveRecursively(!root.FindChild("LicenseCountDown").gameObject.active);
        root.FindChild("PlayerScore").gameObject.SetActiveRecursively(!root.FindChild("PlayerScore").gameObject.active);
        root.FindChild("RankInfo").gameObject.SetActiveRecursively(!root.FindChild("RankInfo").gameObject.active);
        root.FindChild("ScoreCombo").gameObject.SetActiveRecursively(!root.FindChild("ScoreCombo").gameObject.active);
        root.FindChild("textCoutingDown").gameObject.SetActiveRecursively(!root.FindChild("textCoutingDown").gameObject.active);
    }
}
