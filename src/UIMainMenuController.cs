/*
 * Runs the main menu as a singleton state machine that switches pages, camera modes and popups,
 * and shows the player's car in the garage. Awake stores the instance and runs Init, which loads
 * data, builds one inactive object per configured car, shows the saved car and opens the Title
 * page. On a first launch, Init instead loads level 1 through the loading scene. Start then
 * decides which sale or daily popups to open from PlayerData and GameData flags, and starts the
 * sale countdown. ShowMenu records PreState and NowState, hides the previous page through
 * HidePreMenu and shows the new one. Back, which Update calls on Escape, closes open layer windows
 * first and otherwise steps back through the states.
 */
using System;
using UnityEngine;

public class UIMainMenuController : MonoBehaviour
{
    private const string Colon = ":";
    /// <summary>
    /// Padding prefix that TimeToTimeString puts before single-digit minutes and seconds.
    /// </summary>
    private const string Zero = "0";
    private const string NullString = "";


	/// <summary>
	/// Set in Awake and cleared in OnDestroy; ShowSale reaches the second-layer window through this
	/// reference.
	/// </summary>
	public static UIMainMenuController instance;
    public GameObject SaleArea;
    public UILabel SaleRemainingTime;
    /// <summary>
    /// Counted down by TimeCountDown, one OneSecond step per call; InitTimeLimit sets it to
    /// SaleEndDate minus the current time.
    /// </summary>
    private TimeSpan timeremaining;
    private TimeSpan OneSecond;

    #region StatePages
    public UITopBarController TopBar;
    public SecondLayerController SecondLayer;
    public ThirdLayerController ThirdLayer;

	public UITitle TitlePage;
	public UICarSelect CarSelectPage;
	public UIShop ShopPage;
	public UILevelSelect LevelSelectPage;
	public UILottery LotteryPage;

    //Third Layer pages
    public UIExit ExitPage;
    #endregion
    #region Others
    public UITexture UIBackGround;
	public MainMenuCamera MainCam;
    public XGameConfigs xGameConfigs;
    #endregion

    //Car Info
    #region CarPos
    public GameObject carShowPos;         //the position to show cars
	public GameObject carCreatePos; 	//the position to put all cars in the scene
	/// <summary>
	/// Indexed by each car config's index field rather than by load order; CreateCar fills it and
	/// ShowCar picks from it.
	/// </summary>
	private GameObject[] CarsToShow; 		//the cars to show in this scene
	private DataCar[] carPrefabs; 		//the cars could be created
    #endregion
    
    #region MenuStateTag
    /// <summary>
    /// Back reads PreState to decide where LevelSelect and Shop return to.
    /// </summary>
    public MainMenuState PreState;
    public MainMenuState NowState;

    #endregion

    /// <summary>
    /// Set by ShowSecondLayerWindow and cleared by Back when it closes the window; Back closes a
    /// third-layer window before a second-layer one.
    /// </summary>
    private bool SecondaryWindowOpened = false;

    private bool ThirdWindowOpened = false;

    
    [HideInInspector]
	public UserCarData data;
	[HideInInspector]
	public DataCar carData;
	public FanController fan;

    /// <summary>
    /// While true, Back passes the press to the upgrade page instead of changing state.
    /// </summary>
    public bool InUpgradeSelected = false;

    public GameObject[] TutorialPages;

    /// <summary>
    /// Static, so it keeps its value across scene loads; once true, Update stops polling the fake
    /// loading screen.
    /// </summary>
    public static bool isFakeLoadingHide = false;
    private bool CanOpenSale;
    private bool CanOpenDaily;
    private static bool isFeatureViewShowed;
    /// <summary>
    /// Static current car index, -1 until ShowCar first runs; ChangeCar adds its offset to this
    /// value.
    /// </summary>
    public static int carIndex = -1;
    // Use this for initialization
    public void Init()
    {
        SecondaryWindowOpened = false;
        ThirdWindowOpened = false;        

        // Data must be loaded before the GameData and PlayerData checks below read it.
        DataLoader.LoadDatas();

        // -1 means no level is recorded, so the last playable level is used instead.
        if (GameData.LastPlayedLevelIndex == -1)
        {
            GameData.LastPlayedLevelIndex = PlayerData.Instance._LastCanPlay;
        }

        Input.multiTouchEnabled = true;		

        // CreateCar must run before ShowCar, because ShowCar indexes into CarsToShow.
        CreateCar();
        ShowCar(GamePreferences.Instance.UserCarIndex);
        // Setting both states to Null keeps ShowMenu from returning early, and HidePreMenu has no
        // case for Null, so no page is hidden on the first show.
        PreState = MainMenuState.Null;
        NowState = MainMenuState.Null;

        ShowMenu(MainMenuState.Title);

        LevelSelectPage.GenerateLevelButton();

        // On a first launch the menu is skipped: level 1's data is written into GameData, and the
        // loading scene is told to open that level's scene next.
        if (!PlayerData.Instance.GetFirstGameEntered())
        {
            isFakeLoadingHide = true;
            GameData.levelIndex = 1;
            DataLoader.GetLevelData(GameData.levelIndex, out GameData.levelID, out GameData.sceneIndex,
                out GameData.MapName, out GameData.matchtype, out GameData.Laps, out GameData.StartNode, out GameData.EndNode);
            GameHelper.SCENE_NEXT = GameData.sceneIndex;
            Platform.SetNotificationStatus(PlayerData.Instance.GetNotifyOn());
            Application.LoadLevel(GameHelper.SCENE_LOADING);
        }

        
		
	}

	void Awake()
	{
		// Set before Init so the static reference exists as soon as setup runs.
		instance = this;
		Init();
        
        
	}

    void OnDestroy()
    {

        instance = null;       
    }
	
	// Update is called once per frame
	void Update ()
	{
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }

        if (!isFakeLoadingHide)
        {
            // After the first 100 frames, Platform is polled every frame until its time left goes
            // negative; then the fake loading is hidden once and the flag stops the polling.
            if (Time.frameCount > 100)
            {
                if (Platform.GetTimeLeft() < 0)
                {
                    isFakeLoadingHide = true;
                    Platform.HideFakeLoading();
                }
            }
        }
	}

    
    void Start()
    {
        CanOpenSale = true;
        CanOpenDaily = true;
        // The upgrade guide after a first loss takes priority, so both the sale and daily popups
        // are held back for this visit.
        if (GameData.NeedFirstLoseUpgradeGuide)
        {            
            TutorialManager.instance.onHintClickCar();
            GameData.NeedFirstLoseUpgradeGuide = false;
            CanOpenSale = false;
            CanOpenDaily = false;           
        }        
        // A one-shot request, cleared before the shop opens.
        if (GameData.OpenStoreOnMainMenu)
        {
            GameData.OpenStoreOnMainMenu = false;
            ShowMenu(MainMenuState.Shop);
        }
        if (AudioController.instance != null)
        {
            if ( PlayerData.Instance.GetFirstGameEntered() == true)
            {
                AudioController.instance.play(AudioType.MainMenuBgm);
            }
        }

        // Builds a year-month-day integer with zero-padded month and day, so month 3 and day 7
        // append 03 and 07.
        int todayDate = int.Parse(DateTime.Now.Year + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00"));
        // On a new day the daily reward flag is cleared, the date is stored and the day's coin
        // count is reset to 6; on the same day, the beginner-pack sale may open.
        if (todayDate != PlayerData.Instance.CurrentDate)
        {
            PlayerData.Instance.SetHasGetDaily(false);
            PlayerData.Instance.SetCurrentDate(todayDate);
            if (PlayerData.Instance.RatePoped == true)
            {
                Platform.ShowFullScreenSmall();
            }
            PlayerData.Instance.SetTodayCoinTime(6);
            
        }
        else
        {
            if(!PlayerData.Instance.BeginnerPackPurchased &&
                ! PlayerData.Instance.SaleOutOfDate() 
                 && PlayerData.Instance.RatePoped == true && 
                 !GameData.ThisTimeSaleShowed 
                && GameData.EnteredGame 
                && CanOpenSale
                )
            {
                {
		            GameData.SaType = SaleType.BeginnerPack;
		            ShowSecondLayerWindow(SecondLayerState.Sale);
                }
            }

	        // EnteredGame is still false only on the first Start of a session, because it is set
	        // at the end of this method.
	        if (!GameData.EnteredGame)
	        {
		        Platform.ShowFullScreenSmall();

	        }

        }

        // Opening the daily window clears CanOpenSale, so the sale block below won't open over it.
        if (Platform.GetBonusCount() != -1
            && PlayerData.Instance.RatePoped == true
            && CanOpenDaily)
        {            
            ShowSecondLayerWindow(SecondLayerState.Daily);
            CanOpenSale = false;
            
        }        

        // new player and not buy the specil package
        if (PlayerData.Instance.FirstIn && GameData.levelIndex >= 4 && !PlayerData.Instance.BeginnerPackPurchased && !PlayerData.Instance.SaleOutOfDate() ||
            !PlayerData.Instance.FirstIn && PlayerData.Instance.GetHasGetDaily() == true && !GameData.ThisTimeSaleShowed
            && !PlayerData.Instance.BeginnerPackPurchased
            && !PlayerData.Instance.SaleOutOfDate()
            )
        {
            // At level index 3 the sale waits until the upgrade tutorial has been entered.
            if (GameData.levelIndex != 3 || PlayerData.Instance.GetUpgradeTutorialEntered() == true)
            {
		        if (GameData.EnteredGame && CanOpenSale)
		        {
					//initialize the state of sale page
			        GameData.SaType = SaleType.BeginnerPack;
			        ShowSecondLayerWindow(SecondLayerState.Sale);
		        }
            }
        }
        InitTimeLimit();

	    // Set last, so every check above sees the value from before this visit.
	    GameData.EnteredGame = true;
    }

    
    #region UI To Modify
    public void ChangeCar(int changedvalue)
    {
        // Wraps at both ends: with MAX_CAR_COUNT 5, index 0 minus 1 gives 4 and index 4 plus 1
        // gives 0.
        int index = carIndex + changedvalue;
        if (index < 0)
        {
            index = Var.MAX_CAR_COUNT - 1;
        }
        else if (index >= Var.MAX_CAR_COUNT)
        {
            index = 0;
        }
        ShowCar(index);

        CarSelectPage.CarInfoPage.Show();
        CarSelectPage.RefreshButton();       
    }

    public void ShowCar(int carIndex)
    {       
        //Show the selected car and destory the pre-selected car
        if (CarsToShow.Length == 0)
        {
            CreateCar();
        }
        // The parameter hides the static field, so the class name is needed to write it.
        UIMainMenuController.carIndex = carIndex;

        // DestroyCar parks whatever carShowing still points to, so this must happen before
        // carShowing is reassigned on the next line.
        if (carShowPos.transform.childCount > 0)
        {
            DestroyCar();
        }
        carShowing = CarsToShow[carIndex];

        carShowing.transform.parent = carShowPos.transform;
        carShowing.transform.localPosition = Vector3.zero;
        carShowing.transform.localRotation = Quaternion.identity;
        carShowing.SetActiveRecursively(true);

        Transform lightFL = carShowing.transform.FindChild("lights/lightFL");
        Transform lightFR = carShowing.transform.FindChild("lights/lightFR");
        Transform lightRL = carShowing.transform.FindChild("lights/lightRL");
        Transform lightRR = carShowing.transform.FindChild("lights/lightRR");
        // Garage flares and brightness are set only on capable phones; the rear lights are
        // optional and checked for null, while the front lights are expected to exist.
        if (GlobalDefine.IsGoodPhone())
        {
            LensFlare lfFL = lightFL.GetComponent<LensFlare>();
            LensFlare lfFR = lightFR.GetComponent<LensFlare>();
            LensFlare lfRL;
            LensFlare lfRR;
            if (lightRL != null)
            {
                lfRL = lightRL.GetComponent<LensFlare>();
                lfRL.flare = XGameConfigs.instance.flareGarageRear;
                LensFlareSensor sensorRL = lightRL.GetComponent<LensFlareSensor>();
                sensorRL.maxBrightness = 0.8f;
            }
            if (lightRR != null)
            {
                lfRR = lightRR.GetComponent<LensFlare>();
                lfRR.flare = XGameConfigs.instance.flareGarageRear;
                LensFlareSensor sensorRR = lightRR.GetComponent<LensFlareSensor>();
                sensorRR.maxBrightness = 0.8f;
            }

            lfFL.flare = XGameConfigs.instance.flareGarageFront;
            lfFR.flare = XGameConfigs.instance.flareGarageFront;
            LensFlareSensor sensorFL = lightFL.GetComponent<LensFlareSensor>();
            LensFlareSensor sensorFR = lightFR.GetComponent<LensFlareSensor>();
            sensorFL.maxBrightness = 0.8f;
            sensorFR.maxBrightness = 0.8f;
        }


        Transform body = carShowing.transform.FindChild("body");
        // The garage cubemap goes on the body and, if present, on the "other" part's material.
        body.renderer.material.SetTexture("_Cube", carBodyCubeMapGarage);

        Transform other = carShowing.transform.FindChild("other");
        if (other)
        {
            other.renderer.material.SetTexture("_Cube", carBodyCubeMapGarage);
        }

        // Turns on light probes for each child that GetChildren returns and that has a
        // MeshRenderer.
        foreach (Transform child in GameHelper.GetChildren(carShowing.transform))
        {
            MeshRenderer mr = child.GetComponent<MeshRenderer>();
            if (mr)
            {
                mr.useLightProbes = true;
            }
        }
            

        
        // Reuses the body's ShaderReaderNew or adds one, so ChangeCarColor has a target.
        carBodyShaderReader = body.GetComponent<ShaderReaderNew>();
        if (carBodyShaderReader == null && body != null)
        {
            carBodyShaderReader = body.gameObject.AddComponent<ShaderReaderNew>();
        }

        // Loads this car's saved user data and reapplies its saved colour.
        data = GamePreferences.Instance.GetUserCarData(carIndex);        
        carData = data.GetCarData(); 
        ChangeCarColor(data.ColorIndex);
    }

    private ShaderReaderNew carBodyShaderReader;
    

    public void ChangeCarColor(int colorIndex)
    {
        // Does nothing until ShowCar has set both a car and its shader reader.
        if (carShowing == null || carBodyShaderReader == null)
        {
            return;
        }

        carBodyShaderReader.SetColorIndex(colorIndex, true);
        carBodyShaderReader.SetLightScale(0.8f);
    }

    public Cubemap carBodyCubeMapGarage;

    public GameObject carShowing;    

    public void DestroyCar()
	{
        int index = 0;
		carShowing.transform.parent = carCreatePos.transform;
        // index is fixed at 0, so the car moves to -(Length/2)*3 units along its right axis; with
        // 6 cars that is -9, using integer division.
        carShowing.transform.localPosition = Vector3.zero + carShowing.transform.right * (index - CarsToShow.Length / 2) * 3;
		carShowing.SetActiveRecursively(false);
	}

	public void CreateCar()
	{
        // Makes one inactive instance per car config under carCreatePos. Each config's index must
        // be unique and lie within 0 to Length-1, or the store below throws or overwrites an
        // entry.
        carPrefabs = xGameConfigs.cars;
        CarsToShow = new GameObject[carPrefabs.Length];
        for (int i = 0; i < carPrefabs.Length; i++)
        {
            GameObject carPrefab = (GameObject)carPrefabs[i].standard;
            // To fix index definition in cars config file
            carShowing = GameHelper.CreateGameObject(carPrefab, carCreatePos.transform, "carShowing");
            carShowing.transform.localScale = Vector3.one;
            CarsToShow[carPrefabs[i].index] = carShowing;
            carShowing.SetActiveRecursively(false);
        }
	}

	public void ShowMenu(MainMenuState nowstate)
	{
        // For Shop page
        if (nowstate == NowState && nowstate != MainMenuState.Shop)
        {
            return;
        }
		PreState = NowState;
		NowState = nowstate;
        TopBar.Show(nowstate);
        // Runs after PreState is updated, so it hides the page that was current before this call.
        HidePreMenu();
	    switch (nowstate)
	    {
	        case MainMenuState.Exit:
	        {
		        ExitPage.Show();
                NGUITools.SetActive(SaleArea, false);
                
		        break;
	        }
	         
	        case MainMenuState.Title:
	        {
		        TitlePage.Show();
		        UIBackGround.gameObject.active = false;
		        MainCam.ToTitleModeNew();		        
                // Shows the sale area again and restarts the countdown, which may hide the area at
                // once if the sale has ended or was bought.
                ShowSaleInterface();

                // The video button status depends on ad readiness and on coin times left today.
                TopBar.TopBars[0].ChangeVideoButtonStatus(Platform.IsUnityAdsReady(), PlayerData.Instance.TodayCoinTime > 0);
		        break;
	        }

	        case MainMenuState.CarSelect:
	        {
		        CarSelectPage.Show();
		        UIBackGround.gameObject.active = false;

		        // The camera transition depends on whether the menu came from Title.
		        if (PreState == MainMenuState.Title)
		        {
		            MainCam.ToCarSelectModeNew();
		        }
		        else
		        {
		            MainCam.ToCarSelectMode();
		        }
                ShowSaleInterface();
		        break;
	        }

	        case MainMenuState.Upgrade:
	        {
                CarSelectPage.ShowBottom();
		        CarSelectPage.ShowUpgradePage();
		        MainCam.ToCarUpgradeMode();
		        UIBackGround.gameObject.active = false;
                NGUITools.SetActive(SaleArea, false);
		        break;
	        }

	        case MainMenuState.LevelSelect:
	        {
		        LevelSelectPage.Show();
                UIBackGround.gameObject.active = true;
                // The feature view shown here is hidden by HidePreMenu when LevelSelect is left.
                Platform.ShowFeatureView();
                NGUITools.SetActive(SaleArea, false);
                break;
	        }
	        
	        
	        case MainMenuState.Shop:
            {
                
		        ShopPage.Show();
                UIBackGround.gameObject.active = true;
                NGUITools.SetActive(SaleArea, false);

		        break;
            }

	        case MainMenuState.Paint:
	        {
                CarSelectPage.ShowBottom();
		        CarSelectPage.ShowPaintPage();
                UIBackGround.gameObject.active = false;
		        MainCam.ToCarViewModeNew();

                NGUITools.SetActive(SaleArea, false);

                break;
	        }

	        case MainMenuState.Lottery:
	        {
		        LotteryPage.Show();
                UIBackGround.gameObject.active = false;
                // The main camera stays off during Lottery until HidePreMenu turns it back on.
                MainCam.camera.enabled = false;
                NGUITools.SetActive(SaleArea, false);
                break;
	        }
	    }
    }

	public void HidePreMenu()
	{
	    // Equal states mean the same page is being shown again, so nothing is hidden.
	    if (PreState == NowState)
	    {
	        return;
	    }

	    switch (PreState)
	    {

		    case MainMenuState.Title:
		    {
			    TitlePage.Hide();

			    break;
		    }

		    // CarSelect, Upgrade and Paint all use CarSelectPage, so leaving any of them hides it.
		    case MainMenuState.CarSelect:
		    {
			    CarSelectPage.Hide();

                break;
		    }

		    case MainMenuState.Upgrade:
		    {
			    CarSelectPage.Hide();
			    break;
		    }

		    case MainMenuState.LevelSelect:
		    {
			    LevelSelectPage.Hide();
                Platform.HideFeatureView();
			    break;
		    }
		    case MainMenuState.Shop:
		    {
			    ShopPage.Hide();
                break;
		    }

		    case MainMenuState.Paint:
		    {
			    CarSelectPage.Hide();
			    break;
		    }

		    case MainMenuState.Lottery:
		    {
			    LotteryPage.Hide();
			    MainCam.camera.enabled = true;
			    break;
                }

		    case MainMenuState.Exit:
		    {
			    ExitPage.Hide();			
			    break;
            }
	    }

	}
   

    #endregion

    public void Back()
    {
        // The guards run in order: a tutorial blocks Back, a showing small fullscreen view is
        // closed first, and egg painting blocks Back.
        if (TutorialManager.instance.isInTutorial)
        {
            return;
        }
        if (Platform.IsFullScreenSmallShowing())
        {
            Platform.HideFullScreenSmall();
            return;
        }
        //For egg paint
        if (GameData.InPaintEgg)
        {
            return;
        }
        // Firstly, if there are any window opend, the window would be closed.
        if (ThirdWindowOpened)
        {
            ThirdLayer.Close();
            ThirdWindowOpened = false;
        }
        else if (SecondaryWindowOpened)
        {
            SecondLayer.Close();
            SecondaryWindowOpened = false;
        }
        else
        {
            // Upgrade item selected
            if (InUpgradeSelected)
            {
                InUpgradeSelected = false;
                CarSelectPage.CarUpgradePage.UpgradeSelectedPageBackPressed();
                return;
            }

            // Maps each state to its parent. Exit and Title toggle between each other, and Back
            // does nothing in Lottery.
            switch (NowState)
            {
                case MainMenuState.Exit:
                    ShowMenu(MainMenuState.Title);
                    break;

                case MainMenuState.Title:
                    ShowMenu(MainMenuState.Exit);
                    break;
                case MainMenuState.CarSelect:
                    ShowMenu(MainMenuState.Title);
                    break;
                case MainMenuState.LevelSelect:
                    if (PreState == MainMenuState.Title)
                    {
                        ShowMenu(MainMenuState.Title);
                    }
                    else
                    {
                        ShowMenu(MainMenuState.CarSelect);
                    }
                    break;
                case MainMenuState.Upgrade:
                    ShowMenu(MainMenuState.CarSelect);
                    break;                
                // The shop returns to the page it was opened from; any other previous state, such
                // as Exit, Shop or Null, falls back to Title.
                case MainMenuState.Shop:
                    if (PreState == MainMenuState.Title)
                    {
                        ShowMenu(MainMenuState.Title);
                    }
                    else if (PreState == MainMenuState.CarSelect)
                    {
                        ShowMenu(MainMenuState.CarSelect);
                    }
                    else if (PreState == MainMenuState.Paint)
                    {
                        ShowMenu(MainMenuState.Paint);
                    }
                    else if (PreState == MainMenuState.Upgrade)
                    {
                        ShowMenu(MainMenuState.Upgrade);
                    }
                    else if (PreState == MainMenuState.LevelSelect)
                    {
                        ShowMenu(MainMenuState.LevelSelect);
                    }
                    else
                    {
                        ShowMenu(MainMenuState.Title);
                    }
                    break;
                case MainMenuState.Paint:
                    ShowMenu(MainMenuState.CarSelect);
                    break;
                case MainMenuState.Lottery:
                    break;
                default:
                    break;
            }
        }
    }

    public void ShowSecondLayerWindow(SecondLayerState state)
    {
        // The flag is set so Back knows to close this layer.
        SecondaryWindowOpened = true;
        SecondLayer.Open(state);
    }    

    public void ShowThirdLayerWindow(ThirdLayerState state)
    {
	    ThirdWindowOpened = true;
	    ThirdLayer.Open(state);
    }

    

    /// <summary>
    /// Mode 0 opens money, 1 opens gems and 2 opens chests; inside the shop the tab switches
    /// directly, and any other mode does nothing there.
    /// </summary>
    public void ShowShop(int mode)
    {        
        if (NowState == MainMenuState.Shop)
        {
            switch (mode)
            {
                case 2:
                    ShopPage.OpenChestPage();
                    break;
                case 1:
                    ShopPage.OpenGemPage();
                    break;
                case 0:
                    ShopPage.OpenMoneyPage();
                    break;
            }
        }
        else
        {
            // Outside the shop, the mode is stored in GameData before the shop page opens.
            GameData.StoreItemMode = mode;
            ShowMenu(MainMenuState.Shop);
        }


    }

    public void FanButtonPressed()
    {
        if (fan != null)
        {
            fan.FanStatusChange();
        }
    }

    public void ShowHint(int index)
    {
        // Only the upper bound is checked.
        if (index < TutorialPages.Length)
        {
            TutorialPages[index].SetActiveRecursively(true);
        }
    }

    public void HideHint(int index)
    {
        if (index < TutorialPages.Length)
        {
            TutorialPages[index].SetActiveRecursively(false);
        }
    }

    public void ButtonClicked()
    {
        AudioController.instance.play(AudioType.Click);
    }

    private void InitTimeLimit()
    {
        // Cancelling first keeps repeated calls, made each time Title or CarSelect shows, from
        // stacking countdowns.
        CancelInvoke("TimeCountDown");        
        // 10,000,000 ticks of 100 ns each is one second.
        OneSecond = new TimeSpan(10000000);        
        timeremaining =  PlayerData.Instance.SaleEndDate - DateTime.Now;
	    SaleRemainingTime.text = "0:00:00";
        // The sale area is hidden if the end date has passed or the pack was bought.
        if (timeremaining.Ticks < 0 || PlayerData.Instance.BeginnerPackPurchased)
        {
            NGUITools.SetActive(SaleArea, false);
        }
        else
        {
            // A zero delay updates the label at once, then every second.
            InvokeRepeating("TimeCountDown", 0.0f, 1.0f); 
        }
    }

    private void TimeCountDown()
    {
	    // The text is shown before the second is subtracted, so 0.5 s left shows 0:00:00, goes
	    // negative, then stops and hides the area.
	    SaleRemainingTime.text = TimeToTimeString(timeremaining);
        timeremaining = timeremaining - OneSecond;
        if (timeremaining.TotalSeconds < 0)
        {
            if (IsInvoking("TimeCountDown"))
            {
                CancelInvoke("TimeCountDown");
            }
            NGUITools.SetActive(SaleArea, false);
            
        }
        
    }

    public static string TimeToTimeString(TimeSpan ts)
    {
    	// Days are folded into hours, so 1 day, 2 h, 5 m and 9 s gives "26:05:09"; the hours are
    	// not padded.
    	string[] timeStr=new string[3] {(ts.Hours+ts.Days*24).ToString(), ts.Minutes.ToString(), ts.Seconds.ToString()} ;
    	
    	if(timeStr[1].Length <= 1)
    	{
		    timeStr[1] = Zero + timeStr[1];
 	    }
        
    	if(timeStr[2].Length <= 1)
    	{
		    timeStr[2] = Zero + timeStr[2];
 	    }
        
        string result = timeStr[0] + Colon;
        result += timeStr[1];
        result += Colon;
        result += timeStr[2];
        return result;
    }

    public void ShowSale()
    {
        GameData.SaType = SaleType.BeginnerPack;
        // Goes through the static instance rather than this object.
        instance.ShowSecondLayerWindow(SecondLayerState.Sale);
    }

    public void ShowSaleInterface()
    {
        NGUITools.SetActive(SaleArea, true);
        InitTimeLimit();
    }
}
