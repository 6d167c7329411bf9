using UnityEngine;

// The jump-race scene (the scene of the JumpRace level): puts the player's equipped car, as its
// jump-race model, on the start and holds the race's pages, as GameScene does for a race. How a jump
// race plays is not in the game's code; GameOver ends it as its play would.
public class JumpRaceManager : MonoBehaviour
{
    public static JumpRaceManager instance;

    // The player's car.
    public DataCar car;
    public Transform startPosition;
    public UIGameOver GameOverPage;
    public UIPage InGameStorePage;
    public UIOpenChest OpenChestPage;
    public UIInGameSale InGameSalePage;
    // The races lost here since the in-race sale last showed.
    public int LoseTime;

    private float startTime;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        ItemManager.Instance.InitMissions();
        car = GamePreferences.Instance.GetUserCarData(GamePreferences.Instance.UserCarIndex).GetCarData();
        GameObject go = (GameObject)Instantiate(car.JumpCar);
        go.name = "Player";
        go.transform.position = startPosition.position;
        go.transform.rotation = startPosition.rotation;
        startTime = Time.time;
    }

    // Seconds since the jump race began.
    public float GetTime()
    {
        return Time.time - startTime;
    }

    public void GameOver()
    {
        GameOverPage.Show();
        GameScene.RaceOver(LoseTime, InGameSalePage);
    }

    public void Restart()
    {
        Application.LoadLevel(GameData.sceneIndex);
    }

    // Back to the main menu through the loading scene.
    public void MainMenu()
    {
        GameHelper.SCENE_NEXT = 0;
        Application.LoadLevel(GameHelper.SCENE_LOADING);
    }

    public void GoToOpenChestPage()
    {
        GameOverPage.Hide();
        OpenChestPage.Show();
    }
}
