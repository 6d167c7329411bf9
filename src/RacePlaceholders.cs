using UnityEngine;

// Placeholders of the race-side classes, holding only the members that the menu files use. The race
// issue's classes replace this file.
public class UIOpenChest : UIPage
{
    public void UpdatePlayerGem()
    {
    }
}

public class GameScene : MonoBehaviour
{
    public UIPage InGameStorePage;
    public UIOpenChest OpenChestPage;
    public UIDaily DailyPage;

    public void GoToMainMenu()
    {
    }
}

public class JumpRaceManager : MonoBehaviour
{
    public static JumpRaceManager instance;

    public UIPage InGameStorePage;
    public UIOpenChest OpenChestPage;

    public void MainMenu()
    {
    }
}
