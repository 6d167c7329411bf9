using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The race scene's controller, on the object of its UIStateManager. Start sets the race up from
// GameData: the player's equipped car with its upgrades and colour at the back of the grid, the
// level's AI racers (one in a OneVsOne race) ahead of it, the laps and the HUD with its buttons. A
// Segment race starts at node GameData.StartNode and finishes at node EndNode. Then the running
// state starts the countdown, after which the cars drive. The cars are ranked every physics step,
// finishers in their finishing order first. The race ends in GameOver when the player finishes, or
// in an Elimination race when the player is knocked out or is the last car left.
public class GameScene : MonoBehaviour
{
    public static int playerRank;
    public static int totalRoundNumber;
    // Per car, how far it is ahead of the player along the track.
    public static float[] DistanceToPlayer;
    public static XCarController PlayerCarController;

    public XRoadSystem roadSystem;
    // The grid, front first.
    public Transform[] startPositions;
    // The trigger tagged Finish.
    public Transform finishLine;
    public XCarCamera carCamera;
    public UIInGame InGamePage;
    public UIGameOver GameOverPage;
    public UIPage InGameStorePage;
    public UIOpenChest OpenChestPage;
    public UIDaily DailyPage;
    public UIInGameSale InGameSalePage;
    // The hint triggers on the track, on in a race that loads with its tutorial.
    public GameObject TutorialTriggers;
    // The races lost here since the in-race sale last showed.
    public int LoseTime;
    public MiniMap miniMap;
    // The countdown and the race's announcements.
    public UILabel infoLabel;
    // The track's root and its arrows, which the MapArrowController beside this sets.
    public GameObject MapBase;
    public GameObject ArrowBase;
    // In an Elimination race the last car is knocked out each time this runs out.
    public float eliminationInterval = 6f;
    // In a Score race a drift scores this much a second.
    public float driftScorePerSecond = 100f;

    public MatchType NowMatchType;
    public PlayerGameOverInfo OverInfos = new PlayerGameOverInfo();

    private XCarController[] cars;
    private PlayerRankInfo[] rankInfos;
    private List<XCarController> finishers = new List<XCarController>();
    private float[] finishTimes;
    private float[] driftStartTimes;
    private float eliminationTime;
    private bool started;
    private bool running;
    private bool paused;
    private bool over;

    // Back to the main menu through the loading scene.
    public void GoToMainMenu()
    {
        Time.timeScale = 1f;
        GameHelper.SCENE_NEXT = 0;
        Application.LoadLevel(GameHelper.SCENE_LOADING);
    }

    void Start()
    {
        NowMatchType = UIInGame.NowMatchType = GameData.matchtype;
        totalRoundNumber = GameData.Laps;
        ItemManager.Instance.InitMissions();
        DataLoader.LoadMapAIData();
        XGameConfigs.Racer[] racers = XGameConfigs.instance.Racers;
        if (NowMatchType == MatchType.Segment)
        {
            // The segment ends at the line before its end node, counted as a lap is: after half of the check
            // points between its two nodes.
            Transform origin = roadSystem.pathNodes[0].transform, end = roadSystem.pathNodes[GameData.EndNode].transform;
            finishLine.position = end.TransformPoint(origin.InverseTransformPoint(finishLine.position));
            finishLine.rotation = end.rotation;
            roadSystem.StartNode = roadSystem.pathNodes[GameData.StartNode];
            roadSystem.minCheckPoints = 0;
            for (XRoadPathNode node = roadSystem.StartNode.nextPoints[0]; node.index != GameData.EndNode; node = node.nextPoints[0])
            {
                roadSystem.minCheckPoints += node.isCheckPoint ? 1 : 0;
            }
            MoveTo(startPositions[0].parent, roadSystem.StartNode.transform);
        }
        int count = NowMatchType == MatchType.OneVsOne ? 2 : System.Math.Min(racers.Length + 1, startPositions.Length);
        cars = new XCarController[count];
        rankInfos = new PlayerRankInfo[count];
        DistanceToPlayer = new float[count];
        finishTimes = new float[count];
        driftStartTimes = new float[count];
        for (int i = 0; i < count; i++)
        {
            rankInfos[i] = new PlayerRankInfo();
            UserCarData data = i == 0 ? GamePreferences.Instance.GetUserCarData(GamePreferences.Instance.UserCarIndex) : new UserCarData(racers[i - 1]);
            cars[i] = CreateCar(data, i, i == 0 ? "Player" : racers[i - 1].name, startPositions[count - 1 - i]);
        }
        InGamePage.Show();
        InGamePage.HideDriftDis();
        InGamePage.HideWrongWay();
        InGamePage.HideEliminationRelative();
        if (NowMatchType == MatchType.Score)
        {
            InGamePage.ShowScoreRelative();
        }
        else
        {
            InGamePage.HideScoreRelative();
        }
        InGamePage.SetTotalRoundText(totalRoundNumber);
        InGamePage.SetTotalRankText(count);
        Tutorial();
        EventDelegate.Set(InGamePage.NitroButtonL.onClick, new EventDelegate(PlayerCarController.NitroPressed));
        EventDelegate.Set(InGamePage.NitroButtonR.onClick, new EventDelegate(PlayerCarController.NitroPressed));
        NGUITools.SetActive(infoLabel.gameObject, false);
        MapArrowController arrows = GetComponent<MapArrowController>();
        arrows.ArrowBase = ArrowBase;
        arrows.Init();
        if (roadSystem.antiClockwise)
        {
            arrows.AllReverse();
        }
        arrows.SetAll();
        eliminationTime = eliminationInterval;
        UpdateRanks();
        StartCoroutine(Loaded());
    }

    private static void MoveTo(Transform t, Transform node)
    {
        t.position = node.position;
        t.rotation = node.rotation;
    }

    private XCarController CreateCar(UserCarData data, int id, string carName, Transform start)
    {
        GameObject go = (GameObject)Instantiate(data.GetCarData().lowpoly);
        go.name = carName;
        go.transform.position = start.position;
        go.transform.rotation = start.rotation;
        XCarController car = go.GetComponent<XCarController>();
        car.playerId = id;
        car.isAICar = id > 0;
        car.carData = data;
        car.roadSystem = roadSystem;
        car.autoGas = false;
        car.SetTopSpeed(data.TopSpeed);
        car.maxAcceleration = data.MaxAcceleration;
        car.nitroAcceleration = data.NitroAcceleration;
        car.brakeAcceleration = data.BrakeAcceleration;
        car.driftAcceleration = data.DriftAcceleration;
        car.driftAccelerationABS = Mathf.Abs(data.DriftAcceleration);
        car.driftNitroRatio = data.DriftNitroRatio;
        car.maxSteerAngle = data.MaxSteerAngle;
        car.carBodyMesh.gameObject.AddComponent<ShaderReaderNew>().SetColorIndex(data.ColorIndex, true);
        if (id == 0)
        {
            PlayerCarController = car;
            car.inputSteerL = InGamePage.SteerL.GetComponent<XInput>();
            car.inputSteerR = InGamePage.SteerR.GetComponent<XInput>();
            car.inputBrakeL = InGamePage.BrakeL.GetComponent<XInput>();
            car.inputBrakeR = InGamePage.BrakeR.GetComponent<XInput>();
            car.textSpeed = InGamePage.Speed;
            car.textCurrentRound = InGamePage.currentround;
            car.textCurrentRank = InGamePage.currentrank;
            car.nitroPercent = InGamePage.nitropercent;
            // An Elimination race shows its countdown where the race time would be.
            if (NowMatchType != MatchType.Elimination)
            {
                car.textTotalTimeMinute = InGamePage.totaltimeminute;
                car.textTotalTimeSecond = InGamePage.totaltimesecond;
            }
            car.carCamera = carCamera;
            carCamera.target = go.transform;
            carCamera.ResetInitDistance();
        }
        else
        {
            car.inputBrakeL = go.transform.FindChild("AI Inputs/Brake").GetComponent<XInput>();
        }
        if (NowMatchType == MatchType.Score)
        {
            car.CarScore = new CarScoreRecord(car);
            car.OnStateChanged += delegate(XCarController.CarState next) { DriftScore(car, next); };
        }
        car.EffectItemGenerate();
        car.InitData();
        return car;
    }

    private IEnumerator Loaded()
    {
        yield return null;
        UIStateManager.Instance.GoNext(UIGameRunning.StateName);
    }

    // The running state's task: the countdown at the first start, going on after a pause later.
    public void StartGame()
    {
        if (paused)
        {
            paused = false;
            Time.timeScale = 1;
        }
        else if (!started)
        {
            started = true;
            StartCoroutine(CountDown());
        }
    }

    private IEnumerator CountDown()
    {
        for (int i = 3; i > 0; i--)
        {
            ShowInfo(i.ToString());
            AudioController.instance.play(AudioType.CountDown);
            yield return new WaitForSeconds(1);
        }
        ShowInfo("GO!");
        AudioController.instance.play(AudioType.GameStart);
        AudioController.instance.play(AudioType.InGameBgm);
        Debug.Log("Race: " + NowMatchType + ", " + totalRoundNumber + " laps, " + cars.Length + " cars");
        foreach (XCarController car in cars)
        {
            car.autoGas = true;
            car.SetState(XCarController.CarState.Run);
        }
        running = true;
    }

    private void ShowInfo(string text)
    {
        NGUITools.SetActive(infoLabel.gameObject, true);
        infoLabel.text = text;
        CancelInvoke("HideInfo");
        Invoke("HideInfo", 1.5f);
    }

    private void HideInfo()
    {
        NGUITools.SetActive(infoLabel.gameObject, false);
    }

    void FixedUpdate()
    {
        UpdateRanks();
    }

    private void UpdateRanks()
    {
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i].GetPlayerRankInfo(rankInfos[i]);
        }
        PlayerRankInfo[] order = (PlayerRankInfo[])rankInfos.Clone();
        System.Array.Sort(order);
        int rank = 0;
        foreach (XCarController car in finishers)
        {
            car.UpdateRank(++rank);
        }
        foreach (PlayerRankInfo info in order)
        {
            if (!finishers.Contains(cars[info.playerId]))
            {
                cars[info.playerId].UpdateRank(++rank);
            }
        }
        playerRank = PlayerCarController.currentRank;
        PlayerRankInfo player = rankInfos[0];
        for (int i = 0; i < cars.Length; i++)
        {
            DistanceToPlayer[i] = (rankInfos[i].currentRound - player.currentRound) * roadSystem.TotalDistance + player.dis - rankInfos[i].dis;
        }
    }

    void Update()
    {
        if (PlayerCarController.CanNitro())
        {
            InGamePage.SetNitroCan();
        }
        else
        {
            InGamePage.SetNitroCanNot();
        }
        miniMap.UpdatePlayerPos(cars);
        if (NowMatchType == MatchType.Elimination && running && !over)
        {
            Eliminating();
        }
    }

    // Counts down to the next knock-out of the last car still in the race. A knocked-out AI car
    // leaves the track.
    private void Eliminating()
    {
        eliminationTime -= Time.deltaTime;
        InGamePage.SetEliminationTime(Mathf.Max(eliminationTime, 0));
        if (eliminationTime > 0)
        {
            return;
        }
        eliminationTime = eliminationInterval;
        XCarController last = null;
        int left = 0;
        foreach (XCarController car in cars)
        {
            if (!car.eliminated)
            {
                left++;
                if (last == null || car.currentRank > last.currentRank)
                {
                    last = car;
                }
            }
        }
        last.Eliminate();
        InGamePage.SetEliminationInfo(last.name);
        Debug.Log(last.name + " knocked out");
        if (last == PlayerCarController || left == 2)
        {
            GameOver();
        }
        if (last != PlayerCarController)
        {
            last.gameObject.SetActiveRecursively(false);
        }
    }

    public void FinishGame(bool isAICar, string objectName, string carName, float totalTime, int playerId)
    {
        finishers.Add(cars[playerId]);
        finishTimes[playerId] = totalTime;
        Debug.Log(objectName + " (" + carName + ") finished " + finishers.Count + ". in " + totalTime.ToString("0.00") + " s");
    }

    public void LastLap()
    {
        ShowInfo("LAST LAP");
        Debug.Log("Last lap");
    }

    // The player's car ends the race (RunFunction "GameOver"), or the elimination does. The
    // results go to OverInfos in the final order (by score in a Score race), and the game over
    // page follows.
    public void GameOver()
    {
        if (over)
        {
            return;
        }
        over = true;
        running = false;
        UpdateRanks();
        XCarController player = PlayerCarController;
        player.SetGameoverState(true);
        if (!player.finished && !player.eliminated)
        {
            // The last car left in an Elimination race.
            ItemManager.Instance.UpdateMissionStatus(MissionType.FirstPrize, playerRank);
            ItemManager.Instance.UpdateMissionStatus(MissionType.SecondPrize, playerRank);
            ItemManager.Instance.UpdateMissionStatus(MissionType.LeastRank, playerRank);
            ItemManager.Instance.UpdateMissionStatus(MissionType.FinishGame, playerRank);
        }
        SelfDefinedRankInfo[] order = new SelfDefinedRankInfo[cars.Length];
        for (int i = 0; i < cars.Length; i++)
        {
            order[i] = new SelfDefinedRankInfo();
            order[i].IndexInCarList = i;
            // By score in a Score race, equal scores by position.
            order[i].CurrentRank = cars[i].currentRank - (NowMatchType == MatchType.Score ? cars[i].CarScore.NowScore * cars.Length : 0);
        }
        System.Array.Sort(order);
        OverInfos.Init(cars.Length);
        for (int r = 0; r < order.Length; r++)
        {
            XCarController car = cars[order[r].IndexInCarList];
            OverInfos.SetPlayerName(r, car.name);
            OverInfos.SetPlayerCarName(r, car.carData.GetCarData().carName);
            if (NowMatchType == MatchType.Score)
            {
                OverInfos.SetPlayerScoreStr(r, car.CarScore.NowScore);
            }
            else if (NowMatchType == MatchType.Elimination)
            {
                OverInfos.SetPlayerTimeStr(r, car.eliminated ? -1 : -2);
            }
            else if (car.finished)
            {
                OverInfos.SetPlayerTimeStr(r, finishTimes[car.playerId]);
            }
        }
        playerRank = OverInfos.GetPlayerRank();
        InGamePage.HideAllButton();
        AudioController.instance.stop(AudioType.InGameBgm);
        AudioController.instance.play(playerRank == 1 ? AudioType.Victory : AudioType.Defeat);
        Debug.Log("Game over: rank " + playerRank + " of " + cars.Length + ", " + OverInfos.GetPlayerTimeStr(playerRank - 1));
        Invoke("ShowGameOver", 2f);
    }

    private void ShowGameOver()
    {
        InGamePage.Hide();
        // A race lost (no mission done) before the first-loss guide has shown brings the guide.
        if (!PlayerData.Instance.FirstLoseTutorialPoped && !System.Array.Exists(ItemManager.Instance.LM, m => m.Finished))
        {
            GameData.NeedFirstLoseUpgradeGuide = true;
        }
        GameOverPage.Show();
        RaceOver(LoseTime, InGameSalePage);
    }

    // After the game over page of a race or a jump race: the missions done are kept as passed (the
    // loading screen's stars) and their rewards paid in cash, and a lost race brings up the sale of
    // the beginner pack while it lasts, once a session.
    public static void RaceOver(int loseTime, UIInGameSale salePage)
    {
        LevelMission[] missions = ItemManager.Instance.LM;
        for (int i = 0; i < missions.Length; i++)
        {
            if (missions[i].Finished)
            {
                PlayerData.Instance.SetLevelMissionPassed(GameData.levelID, i + 1, true);
                PlayerData.Instance.SetGold(PlayerData.Instance.GetGold() + missions[i].mreward);
            }
        }
        if (loseTime > 0 && !GameData.ThisTimeSaleShowed && !PlayerData.Instance.BeginnerPackPurchased && !PlayerData.Instance.SaleOutOfDate())
        {
            salePage.Show();
        }
    }

    // Next after a race with no mission done: the race again.
    public void GameRestart()
    {
        Application.LoadLevel(GameData.sceneIndex);
    }

    // Next after a race with a mission done: the chest.
    public void GoToOpenChestMenu()
    {
        GameOverPage.Hide();
        OpenChestPage.Show();
    }

    // A race that loads with its tutorial turns the hint triggers on and marks that tutorial as
    // entered, so that it runs once.
    private void Tutorial()
    {
        TutorialTriggers.SetActive(GameData.OnloadTutorial);
        if (!GameData.OnloadTutorial)
        {
            return;
        }
        if (GameData.levelIndex == 1)
        {
            PlayerData.Instance.SetBaseTutorialEntered(true);
        }
        if (GameData.levelIndex == 2)
        {
            PlayerData.Instance.SetDriftTutorialEntered(true);
        }
        if (NowMatchType == MatchType.OneVsOne)
        {
            PlayerData.Instance.SetVSTutorialEntered(true);
        }
        if (NowMatchType == MatchType.Elimination)
        {
            PlayerData.Instance.SetEliminationTutorialEntered(true);
        }
    }

    // A Score race scores each drift by its length in time.
    private void DriftScore(XCarController car, XCarController.CarState next)
    {
        if (next == XCarController.CarState.Drift)
        {
            driftStartTimes[car.playerId] = car.timeTotal;
        }
        else if (car.state == XCarController.CarState.Drift)
        {
            car.CarScore.GetScore(1 + (int)((car.timeTotal - driftStartTimes[car.playerId]) * driftScorePerSecond));
        }
    }

    public void PlayerGetScore(int nowScore, int thisTimeScore)
    {
        InGamePage.SetScoreText(nowScore, thisTimeScore);
        ItemManager.Instance.UpdateMissionStatus(MissionType.Score, thisTimeScore);
    }

    public void SetPlayerScore(int nowScore)
    {
        InGamePage.SetScoreText(nowScore);
    }

    public void WrongWay()
    {
        InGamePage.ShowWrongWay();
    }

    public void HideWrongWay()
    {
        InGamePage.HideWrongWay();
    }

    // The tilt control's drift reports; this HUD has nothing to show for them.
    public void DriftInfo(float steerValue, bool a, bool b, int c, int d)
    {
    }

    public void EndDriftInfo(float speedKPH, float driftAngle, float steerValue)
    {
    }

    public void ResetPlayerCar()
    {
        PlayerCarController.ResetCar();
    }

    public void GamePause()
    {
        paused = true;
        Time.timeScale = 0;
        UIStateManager.Instance.GoNext(UIGamePause.StateName);
    }

    // The crash scene of the player's car (RunFunction "CarCrash").
    public void CarCrash()
    {
        UIStateManager.Instance.GoNext(UIDestroySelf.StateName);
    }

    public void ChangeCam()
    {
        carCamera.mode = (CameraMode)(((int)carCamera.mode + 1) % 3);
    }
}
