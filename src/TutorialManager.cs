using UnityEngine;

// Shows the tutorial hints. In the main menu a hint is one of UIMainMenuController.TutorialPages
// and stays, with Back ignored, until the player leaves the page it was shown on. In a race a hint
// is one of RaceHints and shows for RaceHintTime seconds; while the race runs, the HUD's buttons are
// set for the hint's type as it shows, and its end gives them all back.
public class TutorialManager : MonoBehaviour
{
    // Indexes into UIMainMenuController.TutorialPages.
    private const int HintClickCar = 0;
    private const int HintDay2 = 1;

    // Indexes into RaceHints.
    private const int HintControlSelect = 0;
    private const int HintTurn1 = 1;
    private const int HintTurn2 = 2;
    private const int HintNitro = 3;
    private const int HintDrift = 4;
    private const int HintFirstFailGuideUpgrade = 5;

    public static TutorialManager instance;

    public bool isInTutorial;

    public GameObject[] RaceHints;
    public float RaceHintTime = 3f;

    private int menuHint = -1;
    private MainMenuState menuHintState;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Update()
    {
        if (menuHint != -1 && UIMainMenuController.instance.NowState != menuHintState)
        {
            UIMainMenuController.instance.HideHint(menuHint);
            menuHint = -1;
            isInTutorial = false;
        }
    }

    // Leads the player who lost a first race to the car, to upgrade it.
    public void onHintClickCar()
    {
        ShowMenuHint(HintClickCar);
    }

    // Shown once ever, after the day-two daily reward was claimed.
    public void onHintDay2()
    {
        if (PlayerData.Instance.Day2TutorialEntered)
        {
            return;
        }
        PlayerData.Instance.SetDay2TutorialEntered(true);
        ShowMenuHint(HintDay2);
    }

    public void onHintFirstFailGuideUpgrade()
    {
        ShowRaceHint(HintFirstFailGuideUpgrade, TutorialType.Null);
    }

    public void onHintControlSelect()
    {
        ShowRaceHint(HintControlSelect, TutorialType.ControlSelect);
    }

    public void onHintTurn1()
    {
        ShowRaceHint(HintTurn1, TutorialType.Turn1);
    }

    public void onHintTurn2()
    {
        ShowRaceHint(HintTurn2, TutorialType.Turn2);
    }

    public void onHintNitro()
    {
        ShowRaceHint(HintNitro, TutorialType.Nitro);
    }

    public void onHintDrift()
    {
        ShowRaceHint(HintDrift, TutorialType.Drift);
    }

    private void ShowMenuHint(int index)
    {
        UIMainMenuController.instance.ShowHint(index);
        menuHint = index;
        menuHintState = UIMainMenuController.instance.NowState;
        isInTutorial = true;
    }

    // A new hint replaces the one showing.
    private void ShowRaceHint(int index, TutorialType type)
    {
        HideRaceHints();
        RaceHints[index].SetActiveRecursively(true);
        if (!GameScene.PlayerCarController.GetGameoverState())
        {
            UIStateManager.Instance.GetComponent<GameScene>().InGamePage.SetInTutorialButtonStatus(type);
        }
        CancelInvoke("HideRaceHints");
        Invoke("HideRaceHints", RaceHintTime);
    }

    private void HideRaceHints()
    {
        foreach (GameObject hint in RaceHints)
        {
            hint.SetActiveRecursively(false);
        }
        if (!GameScene.PlayerCarController.GetGameoverState())
        {
            UIInGame hud = UIStateManager.Instance.GetComponent<GameScene>().InGamePage;
            hud.EnableAllButton();
            hud.ShowAllButton();
        }
    }
}
