/*
 * Shared enums and one constants class. Enums without explicit values are numbered from 0 in
 * declaration order, so inserting a member shifts every later value. AudioType and TutorialType
 * begin with a -1 marker and end with Null_End, so their real entries run from 0 up to Null_End
 * minus one.
 */
using UnityEngine;

public enum InGameState
{
    Running             //正常运行
    , Pause             //暂停
    , OpenChest         //开宝箱
    , Over              //关掉进度条,打开结算界面
}

public enum DrivingInfoType
{
    #region Start Info
    /// <summary>
    /// Implicit numbering runs straight across the regions: StartGood is 0, JumpTooEarly is 2 and
    /// LandTooEarly is 7.
    /// </summary>
    StartGood
    , StartBad
    #endregion

    #region Jump Info
    , JumpTooEarly
    , JumpEarly
    , JumpPerfect
    , JumpLate
    , JumpTooLate
    #endregion

    #region Landing Info
    , LandTooEarly
    , LandEarly
    , LandPerfect
    , LandLate
    , LandTooLate
    #endregion
}

public enum MapArrowType
{
    M1A1
    , M1A2
    , M2A1
    , M2A2
}

//由于NGUI自释放的Tween函数,删除本物体将造成GameObject无法访问下个Tween组件的问题
//为此，引入所有需要倒播的动画
public enum AnimationType
{
    zhishiUV            //指示U黑V白动画 
    ,zhishiUVReverse    //指示U黑V白动画倒放
}

/// <summary>
/// Null is the last member here, with value 4, so a default value of 0 means Engine, not Null.
/// </summary>
public enum NowSelectedUpgradeType
{
    Engine
    , Transmission
    , Suspension
    , Nitro
    , Null
}

public enum MainMenuState
{
    /// <summary>
    /// Null is -1, so Title is 0 and is also the default value of an unset field.
    /// </summary>
    Null = -1,
    Title,          //Main Menu Title State
    CarSelect,      //CarSelect State
    Paint,          //Paint Car State
    Shop,           //Shop State
    LevelSelect,    //LevelSelect State
    Upgrade,        //Upgrade State
    Lottery,        //Lottery State
    Exit            //Eixt State
}

public enum ShopMode
{
    Money
    , Gem
    , Chest
}

public enum CameraMode
{
    Rear
    , Bumper //Cam position LowPosition to bumper
    , Front //Cam position LowPosition to HighPosition
}

public enum JumpRaceState
{
    Start,  //跳跃开始
    Going,  //跳跃进行
    End     //跳跃结束
}

public enum SteerDirection
{
    None
    , Left
    , Right
}

public enum AudioType : int
{
    /// <summary>
    /// The -1 marker keeps MainMenuBgm at 0, which makes Null_End equal 22, the count of real
    /// entries.
    /// </summary>
    Null_Start = -1,

    #region Music 音乐
    MainMenuBgm
    , InGameBgm
    #endregion

	#region Sound Effect 音效
	, Click
	, CountDown
	, Upgrade
	, Coin
	, GameStart
	, NosN
	, NosS
	, Hit
	, Crash
	, BoxBreak
	, BottleFly
	, EngineWait                            // 引擎等待
	, EngineRegular                         // 引擎规则
	, CarFall
	, Victory
	, Defeat
	, NosGet		// nos 获得音效
	, Unlock1		// 解锁赛车时
	, Unlock2 		// 解锁赛车后
	, Skid			// 漂移时
    #endregion

    , Null_End
}

public enum SoundIds
{
    SOUND_BUTTON,
    SOUND_EQUIP,
    SOUND_WIND,
    SOUND_SHOOT,
    SOUND_LAGONG,
    SOUND_COINS,
    SOUND_CHANGE,
    SOUND_TARGET,
    SOUND_WIN,
    SOUND_LOSE,
    SOUND_PREFECT,
    SOUND_BALLOON,
    SOUND_SHOOT_LONG
}


public enum MatchType
{
    /// <summary>
    /// Explicit values keep each number fixed even if members are reordered.
    /// </summary>
    Classic		= 0,	// 经典赛
    Elimination	= 1,	// 淘汰赛
    Score		= 2,	// 计分赛
    OneVsOne	= 3,	// 1 vs 赛
    JumpRace	= 4,	// 跳跃赛
    Segment		= 5
}


/// <summary>
/// Explicitly numbered from 0 to 16 with no gaps.
/// </summary>
public enum MissionType		// 任务类型
{
    FinishGame		= 0,
    FirstPrize		= 1,	// 获得第1名
    SecondPrize		= 2,	// 至少2名
    Drift			= 3,
    Crash			= 4,
    Destroy			= 5,
    FinishInTime	= 6,
    TopSpeed		= 7,
    NitroUse		= 8,
    NitroTime		= 9,
    SuperNitroUse	= 10,
    PerfectStart	= 11,
    PerfectJump		= 12,
    PerfectLand		= 13,
    Score			= 14,
    PunishZone		= 15,
    LeastRank		= 16
}

public enum TutorialType
{
    /// <summary>
    /// Welcome is 0 and PatchClickExchange is 22, which makes Null_End 23.
    /// </summary>
    Null = -1
    , Welcome
    , ControlSelect
    , Turn1
    , Turn2
    , Nitro
    , RealRace
    , Drift
    , Versus
    , Score
    , Elimination
    , Tower
    , TowerSpeedUp
    , TowerRelease
    , TowerPress
    , Level3ReturnToMainMenu
    , FirstFailGuideUpgrade
    , ClickCar
    , ClickUpgrade
    , ClickEngine
    , CostHint
    , ClickNext
    , Day2PatchEnough
    , PatchClickExchange
    , Null_End
}

public enum SaleType
{
    /// <summary>
    /// Null is 0, so an unset SaleType reads as Null.
    /// </summary>
    Null
    , BeginnerPack
    , ToolsPack
    , UpgradePack
}

public static class XReadOnly
{
    public const float KMH2Acc = 27.78f;        //Acceleration Unit = km/h * KMH2Acc = m/s 

    #region Pic And Light
    public const float CAR_LIGHT_FRONT_DISTANCE = 150;
    public const float CAR_LIGHT_FRONT_ANGLE = 75;
    public const float CAR_LIGHT_REAR_DISTANCE = 100;
    public const float CAR_LIGHT_REAR_ANGLE = 75;
    #endregion
}
