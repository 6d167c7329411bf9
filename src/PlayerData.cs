/*
 * Keeps the player's saved progress and settings in one shared object backed by Unity PlayerPrefs.
 * The first read of Instance builds the object and runs Init, which loads currencies, chest
 * counts, per-item counts, unlock progress, the star total and most flags into fields. Currency,
 * chest and item getters return those cached fields, while most flag getters reread PlayerPrefs
 * and refresh the matching public field. Setters write their key at once, and PlayerPrefs.Save,
 * called from Save and EmergencySaveAll, flushes the writes to storage. Per-level stars, missions
 * and first-play or first-win marks are not cached and are read and written under composed keys
 * each time.
 */
using System;
using UnityEngine;

public class PlayerData
{
	/// <summary>
	/// Building an instance directly skips Init. The currency, chest and item accessors call Init
	/// lazily, but fields read by other methods, such as _LastCanPlay and _TotalStar, stay at their
	/// defaults until Init runs.
	/// </summary>
	public PlayerData ()
	{
	}
	
	private const string FirstIn_Key_Name = "FirstIn";
	private const string FirstGameEntered_Key_Name = "FirstGameEntered";

	public const string Coin_Key_Name = "UserCoin";
	public const string Exp_Key_Name	  = "UserExp";
	public const string Gold_Key_Name	  = "UserGold";
	public const string Item1_Key_Name	  = "UserItem1";
	public const string Item2_Key_Name	  = "UserItem2";
	public const string Item3_Key_Name	  = "UserItem3";
	/// <summary>
	/// Item counts are stored under this prefix plus the item id, e.g. id 7 gives "UserItem7".
	/// </summary>
	public const string Item_Key_Name_Prefix  = "UserItem";
	
	/// <summary>
	/// TotalStar_Key_Name_Prefix is used as a whole key. The other three get numbers appended, e.g.
	/// level 3 gives "LevelStar3", and level 3 mission 2 gives "Level3Mission2".
	/// </summary>
	public const string TotalStar_Key_Name_Prefix = "TotalStar";
	public const string LevelStar_Key_Name_Prefix = "LevelStar";
	public const string Level_Key_Name_Prefix 	  = "Level";
	public const string Mission_Key_Name_Prefix	  = "Mission";
	public const string LastCanPlay_Key_Name	  = "LastCanPlay";
	public const string Chest1_Key_Name 		  = "UserChest1";
	public const string Chest2_Key_Name 		  = "UserChest2";
	public const string Chest3_Key_Name 		  = "UserChest3";
	public const string Chest1_Open_Key_Name 	  = "OpenChest1";
	public const string Chest2_Open_Key_Name 	  = "OpenChest2";
	public const string Chest3_Open_Key_Name 	  = "OpenChest3";

	private const string Music_Key_Name = "Music";
	private const string Sound_Key_Name = "Sound";
	private const string Notify_Key_Name = "Notification";
	private const string MoreGames_Key_Name = "MoreGames";
	private const string CurrentDate_Key_Name = "CurrentDate";
	private const string HasGetDaily_Key_Name = "HasGetDaily";
	private const string BegineerPackPurchased_Key_Name = "Beginner";
	
	private const string ToolsPackPurchased_Key_Name = "Tools";
	private const string UpgradePackPurchased_Key_Name = "Upgrade";
	private const string SaleEndDateSeted_Key_Name = "SaleEndDateSeted";
	private const string SaleEndYear_Key_Name = "SaleEndYear";
	private const string SaleEndMonth_Key_Name = "SaleEndMonth";
	private const string SaleEndDay_Key_Name = "SaleEndDay";
	private const string SaleEndHour_Key_Name = "SaleEndHour";
	private const string SaleEndMinute_Key_Name = "SaleEndMinute";
	private const string SaleEndSecond_Key_Name = "SaleEndSecond";
	private const string BrickCarHighScore_Key_Name = "BrickHighScore";
	private const string TodayCoinRewardTime_Key_Name = "TodayCoinReward";
	private const string TowerRaceEntered_Key_Name = "TowerEnteredTime";
	private const string ScoreRaceEntered_Key_Name = "ScoreEnteredTime";
	private const string BaseTutorialEntered_Key_Name = "BaseEntered";
	private const string DriftTutorialEntered_Key_Name = "DriftEntered";
	private const string VSTutorialEntered_Key_Name = "VSEntered";
	private const string UpgradeTutorialEntered_Key_Name = "UpgradeEntered";
	private const string EliminationTutorialEntered_Key_Name = "EliminationEntered";
	private const string SecondTutorialEntered_Key_Name = "SecondEntered";
	private const string Day2TutorialEntered_Key_Name = "Day2Entered";
	private const string RatePop_Key_Name = "Rated";
	
	private const string FirstLoseSalePop_Key_Name = "FirstLoseSalePoped";
	private const string FirstLoseTutorialPop_Key_Name = "FirstLoseTutorialPoped";
	
	/// <summary>
	/// Per-level first-win and first-play flags, keyed by prefix plus level number, e.g.
	/// "LevelFirstWin4".
	/// </summary>
	private const string LevelFirstWin_Key_Name_Prefix = "LevelFirstWin";
	private const string LevelFirstEnter_Key_Name_Prefix = "LevelFirstPlay";
	
	/// <summary>
	/// Shared instance; it is null until Instance is first read and again after Destroy.
	/// </summary>
	private static PlayerData _instance;
	
	/// <summary>
	/// Guards Init so the load from PlayerPrefs and the first-launch sale setup run once per
	/// instance.
	/// </summary>
	private bool initiliazed = false;
	
	private int userCoin = 0;

	private int userGold = 0;

	private int _userExp = 0;
	/// <summary>
	/// Exp still needed for the next level, set by CalUserLevel; it is 0 at the top level.
	/// </summary>
	private int _userExpToNext = 0;
	private int _userlevel = 0;

	private int _userchest1 = 0;
	private int _userchest2 = 0;
	private int _userchest3 = 0;
	/// <summary>
	/// Opened counts are kept apart from owned counts, under their own keys.
	/// </summary>
	private int _openchest1 = 0;
	private int _openchest2 = 0;
	private int _openchest3 = 0;
	
	/// <summary>
	/// One entry per DataLoader.itemdatas entry, in the same order, filled by Init.
	/// </summary>
	private UserItem[] _userItem;
	
	/// <summary>
	/// Highest unlocked level index. It defaults to 1 when nothing is stored and only rises through
	/// SetLastCanPlayLevel.
	/// </summary>
	public int _LastCanPlay;
	/// <summary>
	/// Scratch flag for SetLastCanPlayLevel; it becomes true once the requested level is found
	/// among the star-gated levels.
	/// </summary>
	private bool islockedlevel = false;
	/// <summary>
	/// Scratch value for SetLevelStar holding the previous best of the level being set.
	/// </summary>
	private int oldLevelStar = 0;
	/// <summary>
	/// Running sum of every level's best stars, kept in step with the per-level keys by
	/// SetLevelStar.
	/// </summary>
	public int _TotalStar;
	private string levelMissionKey = null;
	public bool BeginnerPackPurchased = false;
	public bool ToolsPackPurchased = false;
	public bool UpgradePackPurchased = false;
	/// <summary>
	/// Sale end moment; loaded in Init and compared against the clock by SaleOutOfDate.
	/// </summary>
	public DateTime SaleEndDate;
	public bool FirstIn = false;
	public bool FirstGameEntered = false;
	public int CurrentDate = 0;
	public bool HasGetDaily = false;
	public int TodayCoinTime;
	public bool SaleEndDateSeted = false;
	public bool MusicOn;
	public bool SoundOn;
	public bool NotifyOn = false;
	public bool BaseTutorialEntered = false;
	public bool DriftTutorialEntered = false;
	public bool VSTutorialEntered = false;
	public bool UpgradeTutorialEntered = false;
	public bool EliminationTutorialEntered = false;
	public bool Day2TutorialEntered = false;
	public int TowerTutorialEnteredTime;
	public int ScoreTutorialEnteredTime;
	public bool RatePoped = false;
	public bool MoreGamesClicked = false;
	public bool FirstLoseSalePoped = false;
	public bool FirstLoseTutorialPoped = false;

	public static PlayerData Instance
	{
		get
		{
			if(_instance == null){
				_instance = new PlayerData();
				_instance.Init();
			}
			return _instance;
		}
		
	}
	
	/// <summary>
	/// Drops the shared instance, so the next Instance read builds a new one and reloads everything
	/// from PlayerPrefs. Public fields changed directly, without their setter, are not written out.
	/// </summary>
	public static void Destroy()
	{
		try
		{
			if(_instance != null)
			{
				_instance = null;
			}
		}
		catch (Exception e)
		{
			LogUtils.w (e);
		}
	}
	
	private void Init()
	{
		if(initiliazed)
			return;
		
		initiliazed = true;

		// Missing keys fall back to defaults, so a fresh install starts with 0 coin and 100 gold.
		userCoin = PlayerPrefs.GetInt(Coin_Key_Name, 0);
		userGold = PlayerPrefs.GetInt(Gold_Key_Name, 100);
		_userExp = PlayerPrefs.GetInt(Exp_Key_Name, 0);
		_userchest1 = PlayerPrefs.GetInt(Chest1_Key_Name, 0);
		_userchest2 = PlayerPrefs.GetInt(Chest2_Key_Name, 0);
		_userchest3 = PlayerPrefs.GetInt(Chest3_Key_Name, 0);
		_openchest1 = PlayerPrefs.GetInt(Chest1_Open_Key_Name, 0);
		_openchest2 = PlayerPrefs.GetInt(Chest2_Open_Key_Name, 0);
		_openchest3 = PlayerPrefs.GetInt(Chest3_Open_Key_Name, 0);
		
		// DataLoader.itemdatas must already be loaded here: its length sizes the item array, and
		// its ids form the keys read below.
		_userItem = new UserItem[DataLoader.itemdatas.Length];
		
		for(int i = 0; i < _userItem.Length; i++)
		{
			_userItem[i] = new UserItem();
			_userItem[i].ItemID = DataLoader.itemdatas[i].ItemID;
			_userItem[i].ItemNum = PlayerPrefs.GetInt(Item_Key_Name_Prefix + _userItem[i].ItemID,0);
		}
		
		// Fills _LastCanPlay, which SetLastCanPlayLevel compares against without calling Init
		// itself.
		GetLastCanPlayLevel();
		// Runs after _userExp is read, so the cached level and exp-to-next match the stored exp.
		CalUserLevel();
		
		GetMusicOn();
		GetSoundOn();
		GetNotifyOn();
		GetBaseTutorialEntered();
		GetDriftTutorialEntered();
		GetVSTutorialEntered();
		GetEliminationTutorialEntered();
		GetUpgradeTutorialEntered();
		GetDay2TutorialEntered();
		GetScoreTutorialEnteredTimes();
		GetTowerTutorialEnteredTimes();
		
		GetRatePoped();
		GetFirstLoseSalePoped();
		GetFirstLoseTutorialPoped();
		
		GetMoreGamesClicked();
		// Fills _TotalStar, which SetLevelStar adds to and SetLastCanPlayLevel checks against the
		// star gates.
		GetTotalStar();
		GetBeginnerPurchased();
		GetToolsPurchased();
		GetUpgradePurchased();
		GetCurrentDate();
		GetTodayCoinTime();
		GetHasGetDaily();
		GetFirstIn();
		GetFirstGameEntered();
		// FirstIn and SaleEndDateSeted must be loaded before the sale check below reads them.
		GetSaleEndDateSeted();
		
		// On a first launch (FirstIn is true when never stored), the sale end is fixed once to two
		// days from now and marked as set, so later launches keep the same end.
		if(FirstIn == true)
		{
			if(SaleEndDateSeted == false)
			{
				SetSaleEndDate(DateTime.Now.AddDays(2));
				SetSaleEndDateSeted(true);
			}
		}
		
		// Reads the stored end back into SaleEndDate; if no end was ever stored, each part
		// defaults to now plus two days.
		GetSaleEndDate();
	}

	/// <summary>
	/// The currency accessors call Init first, so they also work on an instance built without
	/// Instance.
	/// </summary>
	public int GetCoin()
	{
		if(!initiliazed)
		{
			Init();
		}
		
		return userCoin;
	}
	
	public int GetGold()
	{
		if(!initiliazed)
		{
			Init();
		}
		
		return userGold;
	}
	
	/// <summary>
	/// Writes to PlayerPrefs at once with no range check, so any value, negative included, is
	/// stored as given.
	/// </summary>
	public void SetCoin(int coin)
	{
		if(!initiliazed)
		{
			Init();
		}
		
		userCoin = coin;
		
		PlayerPrefs.SetInt(Coin_Key_Name, userCoin);
	}
	
	public void SetGold(int gold)
	{
		if(!initiliazed)
		{
			Init();
		}
		
		userGold = gold;
		
		PlayerPrefs.SetInt(Gold_Key_Name, userGold);
	}

	/// <summary>
	/// Ids 1 and 2 are routed to gold and coin rather than to the item array. Any other id not
	/// found in the array reads as 0.
	/// </summary>
	public int GetItem(int ItemID)
	{
		if(!initiliazed)
			Init();
		if(ItemID == 1)
			return GetGold();
		if(ItemID == 2)
			return GetCoin();
			
		for(int i= 0; i < _userItem.Length; i++)
		{
			if(_userItem[i].ItemID == ItemID)
			{
				return _userItem[i].ItemNum;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Uses the same id routing as GetItem. An id absent from the array is ignored, so nothing is
	/// cached or written. Only the first entry with a matching id is changed.
	/// </summary>
	public void SetItem(int ItemID, int ItemNum)
	{
		if(!initiliazed)
			Init();
		
		if(ItemID == 1)
		{
			SetGold(ItemNum);
			return;
		}
		
		if(ItemID == 2)
		{
			SetCoin(ItemNum);
			return;
		}
		
		for(int i = 0; i < _userItem.Length; i++)
		{
			if(_userItem[i].ItemID == ItemID)
			{
				_userItem[i].ItemNum = ItemNum;
				PlayerPrefs.SetInt(Item_Key_Name_Prefix + _userItem[i].ItemID.ToString(),ItemNum);
				
				break;
			}
		}
	}
	
	public int GetChest1()
	{
		if(!initiliazed)
			Init();
		
		return _userchest1;
	}
		
	public int GetChest2()
	{
		if(!initiliazed)
			Init();
		
		return _userchest2;
	}
	
	public int GetChest3()
	{
		if(!initiliazed)
			Init();
		
		return _userchest3;
	}
	
	/// <summary>
	/// Each chest setter replaces the owned count rather than adding to it, and saves it under that
	/// slot's key.
	/// </summary>
	public void SetChest1(int num)
	{
		if(!initiliazed)
			Init();
		_userchest1 = num;
		PlayerPrefs.SetInt(Chest1_Key_Name,num);
	}
	
	public void SetChest2(int num)
	{
		if(!initiliazed)
			Init();
		_userchest2 = num;
		PlayerPrefs.SetInt(Chest2_Key_Name,num);
	}
	
	public void SetChest3(int num)
	{
		if(!initiliazed)
			Init();
		_userchest3 = num;
		PlayerPrefs.SetInt(Chest3_Key_Name,num);
	}
	
	public int GetChest1Opened()
	{
		if(!initiliazed)
			Init();
		
		return _openchest1;
	}
	
	public int GetChest2Opened()
	{
		if(!initiliazed)
			Init();
		
		return _openchest2;
	}
	
	public int GetChest3Opened()
	{
		if(!initiliazed)
			Init();
		
		return _openchest3;
	}
	
	/// <summary>
	/// Opened-count setters replace the stored value the same way as the owned-count setters.
	/// </summary>
	public void SetChest1Opened(int num)
	{
		if(!initiliazed)
			Init();
		_openchest1 = num;
		PlayerPrefs.SetInt(Chest1_Open_Key_Name,num);
	}
	
	public void SetChest2Opened(int num)
	{
		if(!initiliazed)
			Init();
		_openchest2 = num;
		PlayerPrefs.SetInt(Chest2_Open_Key_Name,num);
	}
	
	public void SetChest3Opened(int num)
	{
		if(!initiliazed)
			Init();
		_openchest3 = num;
		PlayerPrefs.SetInt(Chest3_Open_Key_Name,num);
	}
	
	/// <summary>
	/// Rereads PlayerPrefs on each call and refreshes _LastCanPlay; the default of 1 applies when
	/// nothing was saved.
	/// </summary>
	public int GetLastCanPlayLevel()
	{
		_LastCanPlay = PlayerPrefs.GetInt(LastCanPlay_Key_Name, 1); 
		return _LastCanPlay;
	}
	
	/// <summary>
	/// Unlocks a level unless it is star-gated. Var.NeedUnlockLevel and Var.UnLockStar are parallel
	/// arrays: entry i names a gated level and the stars it needs. With gates {10} needing {20}
	/// stars and _LastCanPlay at 9, requesting 10 with 15 stars changes nothing, 10 with 25 stars
	/// unlocks it, and 11 unlocks without any check. IfForced skips the gates.
	/// </summary>
	public void SetLastCanPlayLevel(int levelindex, bool IfForced)
	{
		islockedlevel = false;
		// Never lowers progress; a level at or below _LastCanPlay changes nothing, forced or not.
		if(levelindex > _LastCanPlay)
		{
			if(IfForced == true)
			{
				_LastCanPlay = levelindex;
				PlayerPrefs.SetInt(LastCanPlay_Key_Name, _LastCanPlay);
			}
			else
			{
				for(int i = 0; i < Var.NeedUnlockLevel.Length; i++)
				{
					if(levelindex == Var.NeedUnlockLevel[i])
					{
						islockedlevel = true;
						if(_TotalStar >= Var.UnLockStar[i])
						{
							_LastCanPlay = levelindex;
							PlayerPrefs.SetInt(LastCanPlay_Key_Name, _LastCanPlay);
							return;
						}
					}
				}
				// Reached only when no matching gate had enough stars. A gated level that lacks
				// stars leaves islockedlevel true, so progress stays unchanged.
				if(islockedlevel == false)
				{
					_LastCanPlay = levelindex;
					PlayerPrefs.SetInt(LastCanPlay_Key_Name, _LastCanPlay);
				}
			}
		}
	}
	
	/// <summary>
	/// Best stars stored for one level, or 0 if the level was never scored.
	/// </summary>
	public int GetLevelStar(int levelindex)
	{
		return PlayerPrefs.GetInt(LevelStar_Key_Name_Prefix + levelindex.ToString(),0);
	}
	
	/// <summary>
	/// Keeps only improvements. With a stored best of 1 and starnum 3, the level key becomes 3 and
	/// _TotalStar grows by 2; a starnum of 1 or lower changes nothing. Relies on _TotalStar having
	/// been loaded by Init.
	/// </summary>
	public void SetLevelStar(int Levelindex, int starnum)
	{
		oldLevelStar = GetLevelStar(Levelindex);
		if(starnum > oldLevelStar)
		{
			PlayerPrefs.SetInt(LevelStar_Key_Name_Prefix + Levelindex.ToString(), starnum);
			_TotalStar += starnum - oldLevelStar;
			PlayerPrefs.SetInt(TotalStar_Key_Name_Prefix, _TotalStar);
		}
	}
	
	public int GetTotalStar()
	{
		_TotalStar = PlayerPrefs.GetInt(TotalStar_Key_Name_Prefix, 0);
		return _TotalStar;
	}
	
	/// <summary>
	/// Only a stored 1 counts as passed; an absent key reads as not passed.
	/// </summary>
	public bool GetLevelMissionPassed(int levelindex, int missionindex)
	{
		levelMissionKey = Level_Key_Name_Prefix + levelindex.ToString() + Mission_Key_Name_Prefix + missionindex.ToString();
		
		return (PlayerPrefs.GetInt(levelMissionKey, 0) == 1? true:false);
	}

	/// <summary>
	/// Once stored as passed, a mission stays passed, because a later call returns before writing
	/// even when passed is false.
	/// </summary>
	public void SetLevelMissionPassed(int levelindex, int missionindex, bool passed)
	{
		levelMissionKey = Level_Key_Name_Prefix + levelindex.ToString() + Mission_Key_Name_Prefix + missionindex.ToString();
		
		if(PlayerPrefs.GetInt(levelMissionKey, 0) == 1)
			return;
		PlayerPrefs.SetInt(levelMissionKey, passed? 1: 0);
	}
	
	/// <summary>
	/// Stores the score unconditionally; keeping only a higher score is left to the caller.
	/// </summary>
	public void SetBrickHighScore(int score)
	{
		PlayerPrefs.SetInt(BrickCarHighScore_Key_Name, score);
	}
	
	public int GetBrickHighScore()
	{
		return PlayerPrefs.GetInt(BrickCarHighScore_Key_Name, 0);
	}
	
	/// <summary>
	/// Defaults to true when the key was never written, so a fresh install counts as a first launch
	/// until SetFirstIn(false) is called.
	/// </summary>
	public bool GetFirstIn()
	{
		FirstIn = PlayerPrefs.GetInt(FirstIn_Key_Name, 1) == 1 ? true : false;
		
		return FirstIn;
	}
	
	public void SetFirstIn(bool b)
	{
		FirstIn = b;
		PlayerPrefs.SetInt(FirstIn_Key_Name, b ? 1 : 0);
	}
	
	public bool GetFirstGameEntered()
	{
		FirstGameEntered = PlayerPrefs.GetInt(FirstGameEntered_Key_Name, 0) == 1 ? true : false;
		
		return FirstGameEntered;
	}
	
	public void SetFirstGameEntered(bool b)
	{
		FirstGameEntered = b;
		PlayerPrefs.SetInt(FirstGameEntered_Key_Name, b ? 1 : 0);
	}
	
	
	/// <summary>
	/// Flags are stored as 1 or 0, and only a stored 1 reads back as true.
	/// </summary>
	public bool GetBeginnerPurchased()
	{
		BeginnerPackPurchased = PlayerPrefs.GetInt(BegineerPackPurchased_Key_Name, 0) == 1 ? true : false;
		
		return BeginnerPackPurchased;
	}
	
	public void SetBeginnerPurchased(bool b)
	{
		BeginnerPackPurchased = b;
		PlayerPrefs.SetInt(BegineerPackPurchased_Key_Name, b ? 1 : 0);
	}
	
	public bool GetToolsPurchased()
	{
		ToolsPackPurchased = PlayerPrefs.GetInt(ToolsPackPurchased_Key_Name, 0) == 1 ? true : false;
		
		return ToolsPackPurchased;
	}
	
	public void SetToolsPurchased(bool b)
	{
		ToolsPackPurchased = b;
		PlayerPrefs.SetInt(ToolsPackPurchased_Key_Name, b ? 1 : 0);
	}
	public bool GetUpgradePurchased()
	{
		UpgradePackPurchased = PlayerPrefs.GetInt(UpgradePackPurchased_Key_Name, 0) == 1 ? true : false;
		
		return UpgradePackPurchased;
	}
	
	public void SetUpgradePurchased(bool b)
	{
		UpgradePackPurchased = b;
		PlayerPrefs.SetInt(UpgradePackPurchased_Key_Name, b ? 1 : 0);
	}
	
	/// <summary>
	/// Returns the stored int, or a fixed default when none was saved, and refreshes CurrentDate.
	/// </summary>
	public int GetCurrentDate()
	{
		CurrentDate = PlayerPrefs.GetInt(CurrentDate_Key_Name, 20170620);
		
		return CurrentDate;
	}
	
	public void SetCurrentDate(int currentdate)
	{
		CurrentDate = currentdate;
		
		PlayerPrefs.SetInt(CurrentDate_Key_Name, CurrentDate);
	}
	
	public void SetTodayCoinTime(int CoinTime)
	{
		TodayCoinTime = CoinTime;
		
		PlayerPrefs.SetInt(TodayCoinRewardTime_Key_Name, TodayCoinTime);
	}
	
	/// <summary>
	/// Returns the stored count, or 6 when none was saved, and refreshes TodayCoinTime.
	/// </summary>
	public int GetTodayCoinTime()
	{
		TodayCoinTime = PlayerPrefs.GetInt(TodayCoinRewardTime_Key_Name, 6);
		
		return TodayCoinTime;
	}
	
	public bool GetHasGetDaily()
	{
		HasGetDaily = PlayerPrefs.GetInt(HasGetDaily_Key_Name, 0) == 1 ? true : false;
		
		return HasGetDaily;
	}
	
	public void SetHasGetDaily(bool b)
	{
		HasGetDaily = b;
		PlayerPrefs.SetInt(HasGetDaily_Key_Name, b ? 1 : 0);
	}
	
	/// <summary>
	/// Each of the six parts has its own default, taken from now plus two days, so with nothing
	/// stored the result is that moment, e.g. at 10:00 it is two days later at 10:00. Also
	/// refreshes SaleEndDate.
	/// </summary>
	public DateTime GetSaleEndDate()
	{
		DateTime defaultvalue = DateTime.Now.AddDays(2);
		int year = PlayerPrefs.GetInt(SaleEndYear_Key_Name, defaultvalue.Year);
		int month = PlayerPrefs.GetInt(SaleEndMonth_Key_Name, defaultvalue.Month);
		int day = PlayerPrefs.GetInt(SaleEndDay_Key_Name, defaultvalue.Day);
		int hour = PlayerPrefs.GetInt(SaleEndHour_Key_Name, defaultvalue.Hour);
		int minute = PlayerPrefs.GetInt(SaleEndMinute_Key_Name, defaultvalue.Minute);
		int second = PlayerPrefs.GetInt(SaleEndSecond_Key_Name, defaultvalue.Second);
		
		return SaleEndDate = new DateTime(year, month, day, hour, minute, second);
	}
	
	/// <summary>
	/// Stored as six separate ints with no milliseconds, so a value read back by GetSaleEndDate is
	/// cut to the whole second.
	/// </summary>
	public void SetSaleEndDate(DateTime dt)
	{
		SaleEndDate = dt;
		
		PlayerPrefs.SetInt(SaleEndYear_Key_Name, dt.Year);
		PlayerPrefs.SetInt(SaleEndMonth_Key_Name, dt.Month);
		PlayerPrefs.SetInt(SaleEndDay_Key_Name, dt.Day);
		PlayerPrefs.SetInt(SaleEndHour_Key_Name, dt.Hour);
		PlayerPrefs.SetInt(SaleEndMinute_Key_Name, dt.Minute);
		PlayerPrefs.SetInt(SaleEndSecond_Key_Name, dt.Second);
	}
	
	public bool GetSaleEndDateSeted()
	{
		SaleEndDateSeted = PlayerPrefs.GetInt(SaleEndDateSeted_Key_Name, 0) == 1 ? true : false;
		return SaleEndDateSeted;
	}
	
	public void SetSaleEndDateSeted(bool b)
	{
		SaleEndDateSeted = b;
		PlayerPrefs.SetInt(SaleEndDateSeted_Key_Name, b ? 1 : 0);
	}

	/// <summary>
	/// Compares against the cached SaleEndDate, not PlayerPrefs. The sale counts as over from the
	/// end moment onward, including when the end equals now.
	/// </summary>
	public bool SaleOutOfDate()
	{
		if(DateTime.Now < SaleEndDate)
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Music, sound and notifications default to on; like the other flag getters, this rereads
	/// PlayerPrefs and refreshes the public field.
	/// </summary>
	public bool GetMusicOn()
	{
		MusicOn = PlayerPrefs.GetInt(Music_Key_Name, 1) == 1 ? true : false;
		
		return MusicOn;
	}
	
	public void SetMusicOn(bool b)
	{
		MusicOn = b;
		PlayerPrefs.SetInt(Music_Key_Name, b ? 1 : 0);
	}
	
	public bool GetSoundOn()
	{
		SoundOn = PlayerPrefs.GetInt(Sound_Key_Name, 1) == 1 ? true : false;
		
		return SoundOn;
	}
	
	public void SetSoundOn(bool b)
	{
		SoundOn = b;
		PlayerPrefs.SetInt(Sound_Key_Name, b ? 1 : 0);
	}
	
	public bool GetNotifyOn()
	{
		NotifyOn = PlayerPrefs.GetInt(Notify_Key_Name, 1) == 1 ? true : false;
		
		return NotifyOn;
	}
	
	public void SetNotifyOn(bool b)
	{
		NotifyOn = b;
		PlayerPrefs.SetInt(Notify_Key_Name, b ? 1 : 0);
	}
	
	public void SetBaseTutorialEntered(bool b)
	{
		BaseTutorialEntered = b;
		PlayerPrefs.SetInt(BaseTutorialEntered_Key_Name, b ? 1 : 0);
	}
	
	public bool GetBaseTutorialEntered()
	{
		BaseTutorialEntered = PlayerPrefs.GetInt(BaseTutorialEntered_Key_Name, 0) == 1 ? true : false;
		
		return BaseTutorialEntered;
	}
	
	public void SetDriftTutorialEntered(bool b)
	{
		DriftTutorialEntered = b;
		PlayerPrefs.SetInt(DriftTutorialEntered_Key_Name, b ? 1 : 0);
	}
	
	public bool GetDriftTutorialEntered()
	{
		DriftTutorialEntered = PlayerPrefs.GetInt(DriftTutorialEntered_Key_Name, 0) == 1 ? true : false;
		
		return DriftTutorialEntered;
	}
	
	public void SetVSTutorialEntered(bool b)
	{
		VSTutorialEntered = b;
		PlayerPrefs.SetInt(VSTutorialEntered_Key_Name, b ? 1 : 0);
	}
	
	public bool GetVSTutorialEntered()
	{
		VSTutorialEntered = PlayerPrefs.GetInt(VSTutorialEntered_Key_Name, 0) == 1 ? true : false;
		
		return VSTutorialEntered;
	}
	
	public void SetUpgradeTutorialEntered(bool b)
	{
		UpgradeTutorialEntered = b;
		PlayerPrefs.SetInt(UpgradeTutorialEntered_Key_Name, b ? 1 : 0);
	}
	
	public bool GetUpgradeTutorialEntered()
	{
		UpgradeTutorialEntered = PlayerPrefs.GetInt(UpgradeTutorialEntered_Key_Name, 0) == 1 ? true : false;
		
		return UpgradeTutorialEntered;
	}
	
	/// <summary>
	/// These two are counts rather than flags; the setters replace the stored count and the getters
	/// default to 0.
	/// </summary>
	public void SetTowerTutorialEnteredTimes(int times)
	{
		TowerTutorialEnteredTime = times;
		PlayerPrefs.SetInt(TowerRaceEntered_Key_Name, TowerTutorialEnteredTime);
	}
	
	public int GetTowerTutorialEnteredTimes()
	{
		TowerTutorialEnteredTime = PlayerPrefs.GetInt(TowerRaceEntered_Key_Name, 0);
		
		return TowerTutorialEnteredTime;
	}
	
	public void SetScoreTutorialEnteredTimes(int times)
	{
		ScoreTutorialEnteredTime = times;
		PlayerPrefs.SetInt(ScoreRaceEntered_Key_Name, ScoreTutorialEnteredTime);
	}
	
	public int GetScoreTutorialEnteredTimes()
	{
		ScoreTutorialEnteredTime = PlayerPrefs.GetInt(ScoreRaceEntered_Key_Name, 0);
		return ScoreTutorialEnteredTime;
	}
	
	public void SetEliminationTutorialEntered(bool b)
	{
		EliminationTutorialEntered = b;
		PlayerPrefs.SetInt(EliminationTutorialEntered_Key_Name, EliminationTutorialEntered ? 1 : 0);
	}
	
	public bool GetEliminationTutorialEntered()
	{
		EliminationTutorialEntered = PlayerPrefs.GetInt(EliminationTutorialEntered_Key_Name, 0) == 1 ? true : false;
		
		return EliminationTutorialEntered;
	}
	
	public void SetDay2TutorialEntered(bool b)
	{
		Day2TutorialEntered = b;
		PlayerPrefs.SetInt(Day2TutorialEntered_Key_Name, Day2TutorialEntered ? 1 : 0);
	}
	
	public bool GetDay2TutorialEntered()
	{
		Day2TutorialEntered = PlayerPrefs.GetInt(Day2TutorialEntered_Key_Name, 0) == 1 ? true : false;
		
		return Day2TutorialEntered;
	}

	/// <summary>
	/// Not cached; reads "LevelFirstPlay" plus the level number on each call.
	/// </summary>
	public bool GetLevelEntered(int levelindex)
	{
		return (PlayerPrefs.GetInt(LevelFirstEnter_Key_Name_Prefix + levelindex.ToString(), 0) == 1? true : false);
	}

	public void SetLevelEntered(int levelindex, bool b)
	{
		PlayerPrefs.SetInt(LevelFirstEnter_Key_Name_Prefix + levelindex.ToString(), b ? 1 : 0);
	}

	/// <summary>
	/// Not cached; reads "LevelFirstWin" plus the level number on each call.
	/// </summary>
	public bool GetLevelPassed(int levelindex)
	{
		return (PlayerPrefs.GetInt(LevelFirstWin_Key_Name_Prefix + levelindex.ToString(), 0) == 1? true : false);
	}

	public void SetLevelPassed(int levelindex, bool b)
	{
		PlayerPrefs.SetInt(LevelFirstWin_Key_Name_Prefix + levelindex.ToString(), b ? 1 : 0);
	}

	public void SetRatePoped(bool b)
	{
		RatePoped = b;
		PlayerPrefs.SetInt(RatePop_Key_Name, b ? 1 : 0);
	}
	
	public bool GetRatePoped()
	{
		RatePoped = PlayerPrefs.GetInt(RatePop_Key_Name, 0) == 1 ? true : false;
		
		return RatePoped;
	}
	
	public void SetMoreGamesClicked(bool b)
	{
		MoreGamesClicked = b;
		PlayerPrefs.SetInt(MoreGames_Key_Name, MoreGamesClicked ? 1 : 0);
	}
	
	public bool GetMoreGamesClicked()
	{
		MoreGamesClicked = PlayerPrefs.GetInt(MoreGames_Key_Name, 0) == 1 ? true : false;
		
		return MoreGamesClicked;
	}
	
	public void SetFirstLoseSalePoped(bool b)
	{
		FirstLoseSalePoped = b;
		PlayerPrefs.SetInt(FirstLoseSalePop_Key_Name, b ? 1 : 0);
	}
	
	public bool GetFirstLoseSalePoped()
	{
		FirstLoseSalePoped = PlayerPrefs.GetInt(FirstLoseSalePop_Key_Name, 0) == 1 ? true : false;
		
		return FirstLoseSalePoped;
	}
	
	public void SetFirstLoseTutorialPoped(bool b)
	{
		FirstLoseTutorialPoped = b;
		PlayerPrefs.SetInt(FirstLoseTutorialPop_Key_Name, b ? 1 : 0);
	}
	
	public bool GetFirstLoseTutorialPoped()
	{
		FirstLoseTutorialPoped = PlayerPrefs.GetInt(FirstLoseTutorialPop_Key_Name, 0) == 1 ? true : false;
		
		return FirstLoseTutorialPoped;
	} 
	
	/// <summary>
	/// Init returns at once after its first run, so the getter loads only once. Setting exp saves
	/// it but does not recompute the level; UserLevel does that when read.
	/// </summary>
	public int UserExp 
	{
		get 
		{
			Init();
			return _userExp;
		}
		set 
		{
			_userExp = value;
			PlayerPrefs.SetInt(Exp_Key_Name, value);
		}
	}
	
	/// <summary>
	/// Recomputes the level and exp-to-next from the cached exp on every read.
	/// </summary>
	public int UserLevel 
	{
		get 
		{
			Init();
			CalUserLevel();
			return _userlevel;
		}
	}
	
	/// <summary>
	/// Reflects the last CalUserLevel run, so after setting UserExp, read UserLevel first to
	/// refresh this value.
	/// </summary>
	public int UserExpToNext
	{
		get
		{
			Init();
			return _userExpToNext;
		}
	}
	
	/// <summary>
	/// Sets the level to the index before the first threshold in PerLevelRequiredExp that exceeds
	/// the current exp. For example, with thresholds {0,100,300} and 150 exp, the loop breaks at
	/// i=2, giving level 1 and 300-150=150 exp to next. Exp below the first threshold gives level
	/// -1. If no threshold exceeds the exp, the loop never breaks and the level is the last one.
	/// </summary>
	public void CalUserLevel()
	{
		_userlevel = Var.PerLevelRequiredExp.Length - 1;
		for(int i=0; i< Var.PerLevelRequiredExp.Length; i++)
		{
			if(_userExp < Var.PerLevelRequiredExp[i])
			{
				_userlevel = i-1;
				break;
			}
		}
		if(_userlevel  + 1 < Var.PerLevelRequiredExp.Length)
		{
			_userExpToNext = Var.PerLevelRequiredExp[_userlevel + 1] - _userExp;
		}
		else
		{
			_userExpToNext = 0;
		}
	}

	/// <summary>
	/// Flushes all pending PlayerPrefs writes to storage.
	/// </summary>
	public void Save()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Rewrites the cached sound, music, notification, coin and gold values through their setters,
	/// then flushes. Other values rely on having been written by their own setters.
	/// </summary>
	public void EmergencySaveAll()
	{
		SetSoundOn(SoundOn);
		SetMusicOn(MusicOn);
		SetNotifyOn(NotifyOn);
		SetCoin(userCoin);
		SetGold(userGold);
		Save();		
	}
}

/// <summary>
/// Owned count for one item id. Init creates one per DataLoader.itemdatas entry, and SetItem keeps
/// ItemNum in step with the "UserItem" plus id key.
/// </summary>
public class UserItem
{
	public int ItemID = 0;
	public int ItemNum = 0;
	
	public UserItem()
	{
	
	}
}
