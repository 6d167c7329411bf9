/*
 * Loads the game's configuration from comma-separated text assets in Unity Resources into static
 * arrays: cars and their upgrade tables, levels, license levels, chest rewards, items, lottery
 * records, seasons and tasks. It also offers lookups over those arrays. LoadDatas is the entry
 * point and runs only once per process because of a static flag. GetCarDatas calls it on demand,
 * but the other getters read the arrays directly and assume it has already run. Most loaders split
 * on '\n', fall back to '\r' when that gives a single line, skip the header line and read each
 * field by a fixed column position. The file also declares the serializable records those loaders
 * fill, two comparers for race ranking, a weighted random chest-reward picker, and static session
 * state in GameData.
 */
using UnityEngine;
using System;

public class DataLoader
{

    public const int MAP_TYPE_NORMAL = 0;
    public const int MAP_TYPE_REWARD = 1;
    public const int MAP_TYPE_GIFT = 2;

    public const int TARGET_TYPE_STATIC = 0;
    public const int TARGET_TYPE_DYNAMIC = 1;

    /// <summary>
    /// Number of (type, value, reward) column triples that LoadLevelData reads for each level, from
    /// columns 6 to 14.
    /// </summary>
    private const int   MissionInfoParts      = 3;

    /// <summary>
    /// Set at the start of LoadDatas, so repeat calls return at once and GetCarDatas loads only on
    /// first use.
    /// </summary>
    static bool levelLoaded = false;
    public static int MAP_SEASON_COUNT = 0;

    public static ItemTask[] taskList;
    public static DataSeason[] mapSeasons;

    private static DataCar[] carDataArray;

    /// <summary>
    /// Indexed by car slot in LoadDatas. Cars whose slot is past the end of this table get an
    /// offsetZ of 0.
    /// </summary>
    static float[] zOffset = new float[] { 0.03296471f, 0.0f, -0.5153513f, -0.1802902f, -0.2575579f, -0.3410854f, -0.379838f, -0.1287785f, -0.3348246f, -0.2058086f, -0.3478212f, -0.3443236f, -0.567874f, -0.2647195f, -0.4254284f, -0.4670177f };

	/// <summary>
	/// Linear search of taskList that returns the first task with a matching id, or null when none
	/// matches. LoadTaskData must have filled taskList first.
	/// </summary>
	public static ItemTask GetAchievement(int id)
    {
      for (int i = 0; i < taskList.Length; i++)
      {
          if (taskList[i].id == id)
              return taskList[i];
      }

      return null;
    }
    /// <summary>
    /// Zero-based indices with no range check, so an index outside mapSeasons or its missions
    /// throws IndexOutOfRangeException.
    /// </summary>
    public static DataMission GetLevels(int seasonIndex, int missionIndex)
    {
      return mapSeasons[seasonIndex].missions[missionIndex];
    }

    public static DataCar[] GetCarDatas()
    {
        if (!levelLoaded)
        {
            LoadDatas();
        }
        return carDataArray;
    }

    /// <summary>
    /// The flag is set before any parsing. If a parse throws partway through, later calls still
    /// return at once, and every array keeps whatever was assigned before the failure.
    /// </summary>
    public static void LoadDatas()
    {
      if (levelLoaded)
      {
          return;
      }
      levelLoaded = true;
      //car info
      TextAsset tempLoadText = Resources.Load("carInit", typeof(TextAsset)) as TextAsset;
      string[] lines = tempLoadText.text.Split("\n"[0]);
      // Counts every line after the header, including any empty line left after a final newline.
      // The loop below stops early on such a line.
      int maxCarId = lines.Length - 1;

      if (maxCarId <= 0)
      {
          lines = tempLoadText.text.Split("\r"[0]);
          maxCarId = lines.Length - 1;
      }
      DataCar[] tempCarDataArray = new DataCar[maxCarId];
      Var.MAX_CAR_COUNT = maxCarId;

      for (int ii = 1; ii <= maxCarId; ii++)
      {
          int carIndex = ii - 1;
          string[] sp = lines[ii].Split(',');
          // Reading stops at the first row whose first field Utils.isNull flags. MAX_CAR_COUNT is
          // then cut to the number of rows read, so the loop over tempCarDataArray below never
          // meets an unfilled slot.
          if (sp.Length <= 0 || Utils.isNull(sp[0]))
          {
              Var.MAX_CAR_COUNT = carIndex;
              break;
          }

          tempCarDataArray[carIndex] = new DataCar();
          tempCarDataArray[carIndex].index = carIndex;
          tempCarDataArray[carIndex].carCode = sp[0];
          tempCarDataArray[carIndex].carName = sp[1];
          tempCarDataArray[carIndex].carRank = sp[2];
          tempCarDataArray[carIndex].buyType = int.Parse(sp[3]);
          tempCarDataArray[carIndex].buyPrice = int.Parse(sp[4]);
          tempCarDataArray[carIndex].topSpeed = int.Parse(sp[5]);
          tempCarDataArray[carIndex].maxAcceleration = Utils.parseFloat(sp[6]);
          tempCarDataArray[carIndex].nitroAcceleration = Utils.parseFloat(sp[7]);
          tempCarDataArray[carIndex].driftNitroRatio = Utils.parseFloat(sp[8]);
          tempCarDataArray[carIndex].brakeAcceleration = Utils.parseFloat(sp[9]);
          tempCarDataArray[carIndex].driftAcceleration = Utils.parseFloat(sp[10]);
          tempCarDataArray[carIndex].maxSteerAngle = Utils.parseFloat(sp[11]);
          tempCarDataArray[carIndex].accelSpeed = Utils.parseFloat(sp[12]);
          tempCarDataArray[carIndex].controlScore = int.Parse(sp[13]);
          tempCarDataArray[carIndex].initScore = int.Parse(sp[14]);
          tempCarDataArray[carIndex].maxScore = int.Parse(sp[15]);
          tempCarDataArray[carIndex].offsetY = Utils.parseFloat(sp[16]);
          // Car slots 0 to 15 take their value from zOffset, and any higher slot gets 0.
          tempCarDataArray[carIndex].offsetZ = carIndex >= 0 && carIndex < zOffset.Length ? zOffset[carIndex] : 0.0f;
          tempCarDataArray[carIndex].colorIndex[0] = int.Parse(sp[17]);
          tempCarDataArray[carIndex].colorIndex[1] = int.Parse(sp[18]);
          tempCarDataArray[carIndex].colorIndex[2] = int.Parse(sp[19]);
          tempCarDataArray[carIndex].colorIndex[3] = int.Parse(sp[20]);
          tempCarDataArray[carIndex].colorIndex[4] = int.Parse(sp[21]);
          tempCarDataArray[carIndex].colorIndex[5] = int.Parse(sp[22]);
          tempCarDataArray[carIndex].colorIndex[6] = int.Parse(sp[23]);
          tempCarDataArray[carIndex].JumpRaceTopSpeed = Utils.parseFloat(sp[24]);
          tempCarDataArray[carIndex].JumpRaceForce = Utils.parseFloat(sp[25]);
          tempCarDataArray[carIndex].JumpRacePointerSpeed = Utils.parseFloat(sp[26]);
          tempCarDataArray[carIndex].CarPiecesIndex = int.Parse(sp[27]);
          tempCarDataArray[carIndex].CarPiecesNum = int.Parse(sp[28]);
      }
      // carDataArray must be assigned before LoadCarUpgradeParameters runs, because that method
      // writes into carDataArray[ii]. The copy also drops the unused tail of the temporary array.
      carDataArray = new DataCar[Var.MAX_CAR_COUNT];
      for (int ii = 0; ii < Var.MAX_CAR_COUNT; ii++)
      {
          carDataArray[ii] = tempCarDataArray[ii];
          LoadCarUpgradeParameters(ii, tempCarDataArray[ii].carCode);
      }

      //level info
      LoadLevelData();
      LoadLicenseLevelData();
      LoadFinishLevelRewardData();
      LoadItemData();
      LoadLotteryData();
      LoadSeasonData();
      LoadTaskData();
    }

    // One row a season: a column for each mission, the map types of its levels split by '|'.
    public static void LoadSeasonData()
    {
        // Unlike the other loaders, this one has no '\r' fallback. Length - 2 drops the header and
        // the final line. For example, "h\nA\nB\n" splits into 4 lines and gives 2 seasons.
        string[] lines = (Resources.Load("Season", typeof(TextAsset)) as TextAsset).text.Split("\n"[0]);
        mapSeasons = new DataSeason[lines.Length - 2];
        for (int i = 0; i < mapSeasons.Length; i++)
        {
            string[] columns = lines[i + 1].Split(',');
            mapSeasons[i] = new DataSeason();
            mapSeasons[i].count = columns.Length - 1;
            mapSeasons[i].missions = new DataMission[columns.Length - 1];
            for (int j = 0; j < mapSeasons[i].count; j++)
            {
                // Example: a row "S,0|1,2" gives two missions. The first has two levels, with map
                // types 0 and 1, and the second has one level, with map type 2.
                string[] types = columns[j + 1].Split('|');
                mapSeasons[i].missions[j] = new DataMission();
                mapSeasons[i].missions[j].count = types.Length;
                mapSeasons[i].missions[j].levels = new DataLevel[types.Length];
                for (int k = 0; k < types.Length; k++)
                {
                    mapSeasons[i].missions[j].levels[k] = new DataLevel();
                    mapSeasons[i].missions[j].levels[k].map_type = int.Parse(types[k]);
                }
            }
        }
    }

    public static void LoadTaskData()
    {
        string[] lines = (Resources.Load("Task", typeof(TextAsset)) as TextAsset).text.Split("\n"[0]);
        // Same sizing as LoadSeasonData: the header and the final line are left out, and there is
        // no '\r' fallback.
        taskList = new ItemTask[lines.Length - 2];
        for (int i = 0; i < taskList.Length; i++)
        {
            string[] columns = lines[i + 1].Split(',');
            taskList[i] = new ItemTask();
            taskList[i].id = int.Parse(columns[0]);
            taskList[i].id_big = int.Parse(columns[1]);
            taskList[i].count = int.Parse(columns[2]);
            taskList[i].reward = int.Parse(columns[3]);
        }
    }

    public static void LoadDecalAndColor(string carcode)
    {

    }
    public static void LoadCarDecalData(string carcode)
    {
        // The number is taken from the text between the first and second 'y' in carcode. A code
        // with no 'y' makes the [1] index throw.
        int index = int.Parse(carcode.Split('y')[1]);

        TextAsset tempLoadText = Resources.Load("Car" + index.ToString() + "Decal", typeof(TextAsset)) as TextAsset;
        // A car without a Car{index}Decal asset keeps its current Decals and returns without an
        // error.
        if (tempLoadText == null) return;
        string[] lines = tempLoadText.text.Split("\n"[0]);
        int max = lines.Length - 1;
        if (max <= 0)
        {
            lines = tempLoadText.text.Split("\r"[0]);
            max = lines.Length - 1;
        }

        // Decals is allocated on the slot given by the parsed number, while the rows below are
        // written to the car whose carCode matches. The two must be the same slot.
        carDataArray[index].Decals = new DecalData[max - 1];
        for (int ii = 0; ii < carDataArray.Length; ii++)
        {
            if (carDataArray[ii].carCode == carcode)
            {
                // Rows 1 to max - 1 are read, which skips the header and the final line. That
                // matches the max - 1 array size.
                for (int i = 1; i < max; i++)
                {
                    int number;
                    string[] temp0;
                    string[] columns = lines[i].Split(',');
                    carDataArray[ii].Decals[i - 1] = new DecalData();
                    carDataArray[ii].Decals[i - 1].DecalIndex = int.Parse(columns[0]);
                    number = int.Parse(columns[1]);
                    carDataArray[ii].Decals[i - 1].DecalPartNumbers = number;
                    // Both arrays are sized to the part count, and their elements stay at default
                    // Vector3 values.
                    carDataArray[ii].Decals[i - 1].DecalPositions = new Vector3[number];
                    carDataArray[ii].Decals[i - 1].DecalEulars = new Vector3[number];
                    for (int j = 0; j < number; j++)
                    {
                        temp0 = columns[2 + j * 2].Split('|');
                    }
                }

            }
        }
    }
    public static void LoadCarColorData(string carcode)
    {
    }
    //Ai on maps

	public static void LoadMapAIData() {

		// Picks this level's AI racers from the LevelAI row numbered by GameData.levelIndex and
		// stores them in XGameConfigs.instance.Racers, replacing the previous list.
		TextAsset l_textAsset = Resources.Load ("LevelAI", typeof(TextAsset)) as TextAsset;
		string[] l_lines = l_textAsset.text.Split ("\n" [0]);

		int l_maxLevelID = l_lines.Length - 1;
		if (l_maxLevelID <= 0) {
			l_lines = l_textAsset.text.Split ("\r" [0]);
			l_maxLevelID = l_lines.Length - 1;
		}

		XGameConfigs.Racer[]	racers;
		string[] line;
		// An index past the last row falls back to row 1, the first line after the header.
		if (GameData.levelIndex > l_maxLevelID)
			line = l_lines [1].Split (',');
		else
			line = l_lines [GameData.levelIndex].Split (',');

		// Each racer takes PerAIDataNum consecutive fields starting at field 1, because field 0 of
		// the row is not read. For example, a 13-field row gives 13 / 6 = 2 racers, read from
		// fields 1–6 and 7–12.
		racers = new XGameConfigs.Racer[line.Length / PerAIDataNum];
		for (int i = 0; i < racers.Length; i++) {
			racers [i] = new XGameConfigs.Racer();
			racers [i].name = line [i * PerAIDataNum + 1];
			racers [i].carIndex = int.Parse( line [i * PerAIDataNum + 2]);
			racers [i].topSpdLevel = int.Parse (line [i * PerAIDataNum + 3]);
			racers [i].accLevel = int.Parse (line [i * PerAIDataNum + 4]);
			racers [i].nosSpdLevel = int.Parse (line [i * PerAIDataNum + 5])  ;
			racers [i].handleLevel = int.Parse (line [i * PerAIDataNum + 6]);
		}

		XGameConfigs.instance.Racers = racers;
	}
    /// <summary>
    /// Stride of one racer's fields in a LevelAI row: name, car index, and top-speed, acceleration,
    /// nitro-speed and handling levels.
    /// </summary>
    public static int PerAIDataNum = 6;

	public static void LoadCarShowOffsetY()
	{
		// Reads the second column of each data row as one float per row, and replaces
		// XGameConfigs.CarShowOffsetY with a new array in row order.
		TextAsset l_textAsset = Resources.Load("CarShowOffsetY", typeof(TextAsset)) as TextAsset;
		string[] l_lines = l_textAsset.text.Split("\n"[0]);
		int l_rowCount = l_lines.Length - 2;
		if (l_rowCount <= 0)
		{
			l_lines = l_textAsset.text.Split("\r"[0]);
			l_rowCount = l_lines.Length - 1;
		}
		float[] offsets = new float[l_rowCount];
		for (int i = 0; i < l_rowCount; i++)
		{
			offsets[i] = Utils.parseFloat(l_lines[i + 1].Split(',')[1]);
		}
		XGameConfigs.CarShowOffsetY = new float[l_rowCount];
		for (int i = 0; i < offsets.Length; i++)
		{
			XGameConfigs.CarShowOffsetY[i] = offsets[i];
		}
	}

    /// <summary>
    /// One entry per data row of the Mission asset, in file order. GetLevelData and the related
    /// getters index it with a one-based level index.
    /// </summary>
    public static LevelData[] leveldatas;

    public static void LoadLevelData()
    {
        TextAsset tempLoadText = Resources.Load("Mission", typeof(TextAsset)) as TextAsset;
        string[] lines = tempLoadText.text.Split("\n"[0]);
        int max = lines.Length - 1;
        if (max <= 0)
        {
            lines = tempLoadText.text.Split("\r"[0]);
            max = lines.Length - 1;
        }
        // max - 1 rows are read: the header and the final line are excluded.
        leveldatas = new LevelData[max-1];
        for (int i = 0; i < leveldatas.Length; i++)
        {
            string[] columns = lines[i + 1].Split(','); 
            leveldatas[i] = new LevelData();
            leveldatas[i].LevelID = int.Parse(columns[0]);
            leveldatas[i].LevelIndex = int.Parse(columns[1]);
            leveldatas[i].SceneIndex = int.Parse(columns[2]);
            // Trim removes surrounding whitespace from the map name so it can be used as a plain
            // string.
            leveldatas[i].MapName = columns[3].Trim();
            leveldatas[i].Matchtype = MatchTypeAnalyse.GetMatchTypeFromInt(int.Parse(columns[4]));
            leveldatas[i].LapNumber = int.Parse(columns[5]);
            leveldatas[i].Missions = new LevelMission[MissionInfoParts];
            
            for (int j = 0; j < leveldatas[i].Missions.Length; j++)
            {
                leveldatas[i].Missions[j] = new LevelMission();
                // Triple j is read from columns 6+3j, 7+3j and 8+3j. For example, j = 2 reads
                // columns 12, 13 and 14. expreward is not set here, so it stays 0.
                leveldatas[i].Missions[j].mtype = MissionTypeAnalyse.Int2Type(int.Parse(columns[6 + j * 3]));
                leveldatas[i].Missions[j].mvalue = int.Parse(columns[7 + j * 3]);
                leveldatas[i].Missions[j].mreward = int.Parse(columns[8 + j * 3]);
            }
            // Columns 15 to 20 are not read. The all-star reward and the node range come from
            // columns 21 to 24.
            leveldatas[i].AllStarRewardID = int.Parse(columns[21]);
            leveldatas[i].AllStarRewardValue = int.Parse(columns[22]);
            leveldatas[i].StartNode = int.Parse(columns[23]);
            leveldatas[i].EndNode = int.Parse(columns[24]);
        }

    }
    public static LicenseLevelData[] Licenseleveldatas;
    public static void LoadLicenseLevelData()
    {
        TextAsset tempLoadText = Resources.Load("LicenseLevelData", typeof(TextAsset)) as TextAsset;
        string[] lines = tempLoadText.text.Split("\n"[0]);
        int max = lines.Length - 1;
        if (max <= 0)
        {
            lines = tempLoadText.text.Split("\r"[0]);
            max = lines.Length - 1;
        }
        // One entry per data row. GetLicenseLevelData looks entries up by LevelID, not by
        // position.
        Licenseleveldatas = new LicenseLevelData[max - 1];
        for (int i = 0; i < Licenseleveldatas.Length; i++)
        {
            string[] columns = lines[i + 1].Split(',');
            Licenseleveldatas[i] = new LicenseLevelData();
            Licenseleveldatas[i].LevelID = int.Parse(columns[0]);
            Licenseleveldatas[i].StartNode = int.Parse(columns[1]);
            Licenseleveldatas[i].EndNode = int.Parse(columns[2]);
            Licenseleveldatas[i].LimitedTime = Utils.parseFloat(columns[3]);
        }
    }
    public static FinishLevelReward[] finishrewards;

    public static void LoadFinishLevelRewardData()
    {
        TextAsset tempLoadText = Resources.Load("MissionReward", typeof(TextAsset)) as TextAsset;
        string[] lines = tempLoadText.text.Split("\n"[0]);
        int max = lines.Length - 1;
        if (max <= 0)
        {
            lines = tempLoadText.text.Split("\r"[0]);
            max = lines.Length - 1;
        }
        finishrewards = new FinishLevelReward[max-1];
        for (int i = 0; i < finishrewards.Length; i++)
        {
            string[] columns = lines[i + 1].Split(',');
            finishrewards[i] = new FinishLevelReward();
            finishrewards[i].ChestID = int.Parse(columns[0]);
            finishrewards[i].Level = int.Parse(columns[1]);
            finishrewards[i].Star = int.Parse(columns[2]);
            // Every chest row holds five parallel item slots. IDs come from columns 3–7, amounts
            // from 8–12 and draw weights from 13–17.
            finishrewards[i].ItemID = new int[5];
            finishrewards[i].ItemNum = new int[5];
            finishrewards[i].ItemWeight = new int[5];
            for (int j = 0; j < 5;j++ )
            {
                finishrewards[i].ItemID[j] = int.Parse(columns[3 + j]);
                finishrewards[i].ItemNum[j] = int.Parse(columns[8 + j]);
                finishrewards[i].ItemWeight[j] = int.Parse(columns[13 + j]);
            }
            // One-based, because GetFirstReward subtracts 1 before indexing.
            finishrewards[i].FirstSpinRewardIndex = int.Parse(columns[18]);
        }
    }
    public static ItemInfo[] itemdatas;
    public static void LoadItemData()
    {
        TextAsset tempLoadText = Resources.Load("Item", typeof(TextAsset)) as TextAsset;
        string[] lines = tempLoadText.text.Split("\n"[0]);
        int max = lines.Length - 1;
        if (max <= 0)
        {
            lines = tempLoadText.text.Split("\r"[0]);
            max = lines.Length - 1;
        }
        itemdatas = new ItemInfo[max-1];
        for (int i = 0; i < itemdatas.Length; i++ )
        {
            string[] columns = lines[i+1].Split(',');
            itemdatas[i] = new ItemInfo();
            itemdatas[i].ItemID = int.Parse(columns[0]);
            itemdatas[i].ItemName = columns[1].Trim();
            itemdatas[i].ItemTexName = columns[2].Trim();
        }
    }
    public static LotteryItemRecord[] Lotteryrecords;
    public static void LoadLotteryData()
    {
        TextAsset tempLoadText = Resources.Load("Chest", typeof(TextAsset)) as TextAsset;
        string[] lines = tempLoadText.text.Split("\n"[0]);
        int max = lines.Length - 1;
        if (max <= 0)
        {
            lines = tempLoadText.text.Split("\r"[0]);
            max = lines.Length - 1;
        }
        Lotteryrecords = new LotteryItemRecord[max - 1];
        for (int i = 0; i < Lotteryrecords.Length; i++)
        {
            string[] columns = lines[i + 1].Split(',');
            Lotteryrecords[i] = new LotteryItemRecord();
            Lotteryrecords[i].RecordID = int.Parse(columns[0]);
            Lotteryrecords[i].ItemID = int.Parse(columns[1]);
            Lotteryrecords[i].ItemNum = int.Parse(columns[2]);
            Lotteryrecords[i].Chest1Weight = int.Parse(columns[3]);
            Lotteryrecords[i].Chest2Weight = int.Parse(columns[4]);
            Lotteryrecords[i].Chest3Weight = int.Parse(columns[5]);
            // Any non-zero value in these columns counts as true.
            Lotteryrecords[i].Chest1FiveMustHave = int.Parse(columns[6]) == 0 ? false : true;
            Lotteryrecords[i].Chest2FiveMustHave = int.Parse(columns[7]) == 0 ? false : true;
            Lotteryrecords[i].Chest3FiveMustHave = int.Parse(columns[8]) == 0 ? false : true;

        }
    }

    public static LotteryItemRecord[] GetLotteryData()
    {
        return Lotteryrecords;
    }
    public static ItemInfo[] GetItemData()
    {
        return itemdatas;
    }
    /// <summary>
    /// Rows are assumed to come in groups of five per level, for stars 1 to 5, ordered by level. 5
    /// * level + star - 6 equals 5 * (level - 1) + (star - 1). For example, level 2 with star 3
    /// gives row 7.
    /// </summary>
    public static FinishLevelReward GetLevelChestData(int level, int star)
    {
        FinishLevelReward result = null;
        // A star count of 0 returns null. Otherwise the caller gets a copy, so GetReward and
        // GetFirstReward can remove items from it without changing the shared finishrewards table.
        if (star != 0)
        {
            finishrewards[5 * level + star - 6].Copy(out result);
        }
        return result;
    }

    public static void GetLevelData(int levelindex, out int LevelID, out int SceneIndex, out string MapName, out MatchType matchtype, out int Laps, out int startnode, out int endnode)
    {
            // The one-based index is clamped instead of rejected. For example, 0 reads level 1,
            // and 999 with 40 levels reads level 40.
            levelindex = Mathf.Clamp(levelindex, 1, leveldatas.Length);
            LevelID = leveldatas[levelindex - 1].LevelID;
            SceneIndex = leveldatas[levelindex - 1].SceneIndex;
            MapName = leveldatas[levelindex - 1].MapName;
            matchtype = leveldatas[levelindex - 1].Matchtype;
            Laps = leveldatas[levelindex - 1].LapNumber; 
            startnode = leveldatas[levelindex - 1].StartNode;
            endnode = leveldatas[levelindex - 1].EndNode;
    }

    public static LevelMission[] GetLevelMission(int levelindex)
    {
        // An out-of-range index falls back to level 1, not to the nearest level as GetLevelData
        // does.
        if(levelindex > leveldatas.Length || levelindex < 1)
        {
            levelindex = 1;
        }
        // Fresh LevelMission objects are returned, with Finished and CompleteValue at their
        // defaults. Progress that a caller records on them never reaches leveldatas.
        LevelMission[] missions = new LevelMission[leveldatas[levelindex - 1].Missions.Length];
        for(int i = 0; i< missions.Length; i++)
        {
            missions[i] = new LevelMission();
            missions[i].mtype = leveldatas[levelindex - 1].Missions[i].mtype;
            missions[i].mvalue = leveldatas[levelindex - 1].Missions[i].mvalue;
            missions[i].mreward = leveldatas[levelindex - 1].Missions[i].mreward;
            missions[i].expreward = leveldatas[levelindex - 1].Missions[i].expreward;
        }
        return missions;
    }

    /// <summary>
    /// One-based index with no clamp, so 0 or a value above leveldatas.Length throws.
    /// </summary>
    public static void GetLevelAllStarReward(int levelindex, out int ItemID, out int ItemNum)
    {
            ItemID = leveldatas[levelindex - 1].AllStarRewardID;
            ItemNum = leveldatas[levelindex - 1].AllStarRewardValue;
    }
    public static void GetLicenseLevelData(int levelID, out int startnode, out int endnode, out float limitedtime)
    {
            // Returns the first entry whose LevelID matches. When none matches, the fixed defaults
            // below are used: nodes 0 to 1 and a limit of 100.
            for (int i = 0; i < Licenseleveldatas.Length; i++)
            {
                if (levelID == Licenseleveldatas[i].LevelID)
                {
                    startnode = Licenseleveldatas[i].StartNode;
                    endnode = Licenseleveldatas[i].EndNode;
                    limitedtime = Licenseleveldatas[i].LimitedTime;
                    return;
                }
            }
            startnode = 0;
            endnode = 1;
            limitedtime = 100;
    }

    /// <summary>
    /// Loads and splits the LevelData asset on every call, since nothing is cached. levelindex is
    /// used directly as a line number, so 1 is the first row after the header.
    /// </summary>
    public static string GetMapName(int levelindex, out int sceneindex, out string leveltype, out int Laps)
    {
        TextAsset tempLoadText = Resources.Load("LevelData", typeof(TextAsset)) as TextAsset;
        string[] lines = tempLoadText.text.Split("\n"[0]);
        int max = lines.Length - 1;
        if (max <= 0)
        {
            lines = tempLoadText.text.Split("\r"[0]);
            max = lines.Length - 1;
        }
        string[] columns;
        if (levelindex > max)
        {
            //lastLevelSceneName
            columns = lines[1].Split(',');
        }
        else
        {
            //now level
            columns = lines[levelindex].Split(',');
        }
        // Column 1 gives the scene index, column 3 (trimmed) the level type, column 4 the lap
        // count, and the trimmed column 2 is returned as the map name.
        sceneindex = int.Parse(columns[1]);
        columns[2] = columns[2].Trim();
        leveltype = columns[3].Trim();
        Laps = int.Parse(columns[4]);
        return columns[2];
    }

    public static void LoadDecalData(int carIndex, string carCode)
    {
        TextAsset tempLoadText = Resources.Load("Car" + carIndex.ToString() + "Decal", typeof(TextAsset)) as TextAsset;
        if (tempLoadText == null) return;
        string[] lines = tempLoadText.text.Split("\n"[0]);
        int max = lines.Length - 1;
        if (max <= 0)
        {
            lines = tempLoadText.text.Split("\r"[0]);
            max = lines.Length - 1;
        }



        // Here carIndex is both the resource number and the car slot.
        carDataArray[carIndex].Decals = new DecalData[max - 1];
        for (int i = 1; i < max; i++)
        {
            int number;
            string[] temp0;
            string[] columns = lines[i].Split(',');
            carDataArray[carIndex].Decals[i - 1] = new DecalData();
            carDataArray[carIndex].Decals[i - 1].DecalIndex = int.Parse(columns[0]);
            number = int.Parse(columns[1]);
            carDataArray[carIndex].Decals[i - 1].DecalPartNumbers = number;
            carDataArray[carIndex].Decals[i - 1].DecalPositions = new Vector3[number];
            carDataArray[carIndex].Decals[i - 1].DecalEulars = new Vector3[number];
            for (int j = 0; j < number; j++)
            {
                temp0 = columns[2 + j * 2].Split('|');
            }
        }
    }

    public static void LoadCarUpgradeParameters(int carIndex, string carCode)
    {
        TextAsset tempLoadText = Resources.Load(carCode, typeof(TextAsset)) as TextAsset;
        string[] lines = tempLoadText.text.Split("\n"[0]);

        int max = lines.Length - 1;
        if (max <= 0)
        {
            lines = tempLoadText.text.Split("\r"[0]);
            max = lines.Length - 1;
        }

        // The arrays have a fixed length of 20. Levels past the last line of the file stay 0.
        carDataArray[carIndex].upgradePriceType = new int[20];
        carDataArray[carIndex].upgradePrice = new int[20];
        carDataArray[carIndex].upgradeTime = new int[20];
        carDataArray[carIndex].upgradeTopSpeed = new int[20];
        carDataArray[carIndex].upgradeMaxAcceleration = new float[20];
        carDataArray[carIndex].upgradeNitroAcceleration = new float[20];
        carDataArray[carIndex].upgradeBrakeAcceleration = new float[20];
        carDataArray[carIndex].upgradeDriftAcceleration = new float[20];
        carDataArray[carIndex].upgradeMaxSteerAngle = new float[20];
        carDataArray[carIndex].scoreControl = new int[20];
        carDataArray[carIndex].scoreTotal = new int[20];
        carDataArray[carIndex].Item1ID = new int[20];
        carDataArray[carIndex].Item1Num = new int[20];
        carDataArray[carIndex].Item2ID = new int[20];
        carDataArray[carIndex].Item2Num = new int[20];
        carDataArray[carIndex].Item3ID = new int[20];
        carDataArray[carIndex].Item3Num = new int[20];

        carDataArray[carIndex].JumpRaceTopSpeedUP = new float[20];
        carDataArray[carIndex].JumpRaceForceUP = new float[20];
        carDataArray[carIndex].JumpRacePointerSpeedUP = new float[20];

        for (int j = 0; j < 20; j++)
        {
            // Stops when line j + 2 would be past the last line that max counts.
            if (j + 2 > max)
            {
                break;
            }
            string[] columns = lines[j + 2].Split(',');

            carDataArray[carIndex].upgradePriceType[j] = int.Parse(columns[1]);
            carDataArray[carIndex].upgradePrice[j] = int.Parse(columns[2]);
            carDataArray[carIndex].upgradeTime[j] = int.Parse(columns[3]);

            // Only odd columns from 5 to 15 are read for the stats. Columns 4, 6, 8 and so on are
            // not used.
            carDataArray[carIndex].upgradeTopSpeed[j] = int.Parse(columns[5]);
            carDataArray[carIndex].upgradeMaxAcceleration[j] = Utils.parseFloat(columns[7]);
            carDataArray[carIndex].upgradeNitroAcceleration[j] = Utils.parseFloat(columns[9]);
            carDataArray[carIndex].upgradeBrakeAcceleration[j] = Utils.parseFloat(columns[11]);
            carDataArray[carIndex].upgradeDriftAcceleration[j] = Utils.parseFloat(columns[13]);
            carDataArray[carIndex].upgradeMaxSteerAngle[j] = Utils.parseFloat(columns[15]);

            // Prices, times and item costs are read as they are. Stats, scores and jump-race
            // values are made cumulative below.
            carDataArray[carIndex].scoreControl[j] = int.Parse(columns[19]);
            carDataArray[carIndex].scoreTotal[j] = int.Parse(columns[21]);

            carDataArray[carIndex].Item1ID[j] = int.Parse(columns[23]);
            carDataArray[carIndex].Item1Num[j] = int.Parse(columns[24]);
            carDataArray[carIndex].Item2ID[j] = int.Parse(columns[25]);
            carDataArray[carIndex].Item2Num[j] = int.Parse(columns[26]);
            carDataArray[carIndex].Item3ID[j] = int.Parse(columns[27]);
            carDataArray[carIndex].Item3Num[j] = int.Parse(columns[28]);

            carDataArray[carIndex].JumpRaceTopSpeedUP[j] = Utils.parseFloat(columns[29]);
            carDataArray[carIndex].JumpRaceForceUP[j] = Utils.parseFloat(columns[30]);
            carDataArray[carIndex].JumpRacePointerSpeedUP[j] = Utils.parseFloat(columns[31]);

            // Levels 0, 5, 10 and 15 keep their raw row value. Every other level adds the previous
            // level's stored total, so each block of five holds running totals. For example,
            // topSpeed rows 5, 3, 2 are stored as 5, 8, 10, and level 5 starts again from its own
            // row.
            if (j % 5 != 0)
            {
                //from last level to update now level
                carDataArray[carIndex].upgradeTopSpeed[j] += carDataArray[carIndex].upgradeTopSpeed[j-1];
                carDataArray[carIndex].upgradeMaxAcceleration[j] += carDataArray[carIndex].upgradeMaxAcceleration[j - 1];
                carDataArray[carIndex].upgradeNitroAcceleration[j] += carDataArray[carIndex].upgradeNitroAcceleration[j - 1];
                carDataArray[carIndex].upgradeBrakeAcceleration[j] += carDataArray[carIndex].upgradeBrakeAcceleration[j - 1];
                carDataArray[carIndex].upgradeDriftAcceleration[j] += carDataArray[carIndex].upgradeDriftAcceleration[j - 1];
                carDataArray[carIndex].upgradeMaxSteerAngle[j] += carDataArray[carIndex].upgradeMaxSteerAngle[j - 1];
                carDataArray[carIndex].scoreControl[j] += carDataArray[carIndex].scoreControl[j - 1];
                carDataArray[carIndex].scoreTotal[j] += carDataArray[carIndex].scoreTotal[j - 1];

                carDataArray[carIndex].JumpRaceTopSpeedUP[j] += carDataArray[carIndex].JumpRaceTopSpeedUP[j - 1];
                carDataArray[carIndex].JumpRaceForceUP[j] += carDataArray[carIndex].JumpRaceForceUP[j - 1];
                carDataArray[carIndex].JumpRacePointerSpeedUP[j] += carDataArray[carIndex].JumpRacePointerSpeedUP[j - 1];
            }
        }
    }

}

[System.Serializable]
public class CameraPath
{
    public Transform[] path;
}

[System.Serializable]
public class DataStartingPoint
{
    public Vector3 position;
    public Vector3 rotation;
    public float offset;
} // class DataStartingPoint

[System.Serializable]
public class DataNodePath
{
  /// <summary>
  /// -1 until a node index is assigned. The adjacency arrays stay null until set, and the distances
  /// and flags default to 0 and false.
  /// </summary>
  public int index = -1;
  public Vector3 position = new Vector3();
  public Vector3 rotation = new Vector3();
  public Vector3 right = new Vector3();
  public int[] preIndex = null;
  public int[] nextIndex = null;
  public float disToEnd = new float();
  public float disToEndR = new float();

  public bool isCheckPoint  = new bool();
  public bool isDriftPoint = new bool();
} // class DataNodePath

/// <summary>
/// Sorting a list of these in ascending order puts the leading racer first.
/// </summary>
[System.Serializable]
public class PlayerRankInfo : System.IComparable
{
    public int playerId;
    public int currentRound;
    public int currentWayPointIndex;
    public float dis;
    /// <summary>
    /// Not set by the constructor, so it starts false.
    /// </summary>
    public bool CrossOriginalPoint;

    public bool Eliminated;
    public bool Finished;

    public PlayerRankInfo()
    {
        playerId = 0;
        currentRound = 0;
        currentWayPointIndex = 0;
        dis = 0.0f;
        Eliminated = false;
        Finished = false;
    }

    /// <summary>
    /// Holds the last compared object between calls. It is shared state, used only inside
    /// CompareTo.
    /// </summary>
    PlayerRankInfo otherInfo;
    /// <summary>
    /// Racers who have crossed the original point rank ahead of those who have not. Elimination
    /// overrides that, placing eliminated racers behind. Ties go to the higher currentRound, then
    /// to the smaller dis. For example, a racer that has crossed, in round 2, ranks ahead of one
    /// that has not, in round 3. An argument of any other type compares as equal.
    /// </summary>
    public int CompareTo(object other)
    {
        int ret = 0;

        if (other is PlayerRankInfo)
        {
            otherInfo = other as PlayerRankInfo;
            //crossed the original point
            if (CrossOriginalPoint && otherInfo.CrossOriginalPoint || !CrossOriginalPoint && !otherInfo.CrossOriginalPoint)
            {
                ret = 0;
            }
            else if (CrossOriginalPoint && !otherInfo.CrossOriginalPoint)
            {
                ret = -1;
            }
            else
            {
                ret = 1;
            }

            if (Eliminated && !otherInfo.Eliminated)
            {
                ret = 1;
            }
            else if (!Eliminated && otherInfo.Eliminated)
            {
                ret = -1;
            }
            if (ret == 0)
            {
                // Negated so that a higher round sorts earlier.
                ret = -currentRound.CompareTo(otherInfo.currentRound);
            }
            if (ret == 0)
            {
                // Not negated, so the smaller dis sorts earlier.
                ret = dis.CompareTo(otherInfo.dis);
            }
        }
        return ret;
    }
}

/// <summary>
/// Orders entries by CurrentRank in ascending order. Both fields start at -1, so entries with no
/// rank yet sort before every rank of 0 or more.
/// </summary>
public class SelfDefinedRankInfo : System.IComparable
{
    public int IndexInCarList;
    public int CurrentRank;
    public SelfDefinedRankInfo()
    {
        IndexInCarList = -1;
        CurrentRank = -1;
    }

    SelfDefinedRankInfo otherInfo;
    public int CompareTo(object other)
    {
        otherInfo = other as SelfDefinedRankInfo;
        // other must be a SelfDefinedRankInfo. Any other type gives a null otherInfo.
        return CurrentRank.CompareTo(otherInfo.CurrentRank);
    }
}


[System.Serializable]
public class FinishLevelReward
{
    public int ChestID;
    public int Level;
    public int Star;
    public int[] ItemID;
    public int[] ItemNum;
    public int[] ItemWeight;
    public int FirstSpinRewardIndex;
    /// <summary>
    /// Shifts the later slots left and shrinks all three parallel arrays by one, so ID, amount and
    /// weight stay aligned. For example, removing index 1 from [a,b,c] leaves [a,c].
    /// </summary>
    public void RemoveItem(int index)
    {
        for(int i = index;i< ItemID.Length-1;i++)
        {
            ItemID[i] = ItemID[i+1];
            ItemNum[i] = ItemNum[i+1];
            ItemWeight[i] = ItemWeight[i+1];
        }
        Array.Resize(ref ItemID, ItemID.Length - 1);
        Array.Resize(ref ItemNum, ItemNum.Length - 1);
        Array.Resize(ref ItemWeight, ItemWeight.Length - 1);
    }
    /// <summary>
    /// Weighted draw without replacement. Each item gets an inclusive range as wide as its weight,
    /// and a number from 1 to sumweight picks the range it falls in. The chosen item is then
    /// removed, so repeated calls never return it again.
    /// </summary>
    public void GetReward(out int ItemID, out int ItemNum)
    {
        int startpoint = 1;
        int randomnum;
        int sumweight = 0; ItemID = 0; ItemNum = 0;
        for (int i = 0; i < ItemWeight.Length; i++)
        {
            sumweight += ItemWeight[i];
        }
        ChancePart[] chancepart = new ChancePart[this.ItemID.Length];
        for (int i = 0; i < chancepart.Length; i++)
        {
            chancepart[i] = new ChancePart();
            chancepart[i].ID = i;
            chancepart[i].startindex = startpoint;
            // Example: weights 3, 0, 2 give ranges [1,3], [4,3] and [4,5]. The zero-weight range
            // is empty and can never match.
            chancepart[i].endindex = startpoint + ItemWeight[i] - 1;
            startpoint = chancepart[i].endindex + 1;
        }

        // Unity's integer Random.Range excludes its upper bound, so this draws from 1 to sumweight
        // inclusive.
        randomnum = UnityEngine.Random.Range(1, sumweight + 1);
        for (int i = 0; i < chancepart.Length; i++)
        {

            if (randomnum >= chancepart[i].startindex && randomnum <= chancepart[i].endindex)
            {
                ItemID = this.ItemID[i];
                ItemNum = this.ItemNum[i];
                this.RemoveItem(i);
                break;
            }
        }
    }

    /// <summary>
    /// Hands out the item at the one-based FirstSpinRewardIndex and removes it from the slots, just
    /// as GetReward does.
    /// </summary>
    public void GetFirstReward(out int ItemID, out int ItemNum)
    {
        ItemID = this.ItemID[FirstSpinRewardIndex-1];
        ItemNum = this.ItemNum[FirstSpinRewardIndex-1];
        this.RemoveItem(FirstSpinRewardIndex-1);
    }
    /// <summary>
    /// Copies the three arrays element by element, so removals on the copy leave this instance
    /// unchanged.
    /// </summary>
    public void Copy(out FinishLevelReward data)
    {
        data = new FinishLevelReward();
        data.ChestID = this.ChestID;
        data.Level = this.Level;
        data.Star = this.Star;
        data.ItemID = new int[this.ItemID.Length];
        data.ItemNum = new int[this.ItemNum.Length];
        data.ItemWeight = new int[this.ItemWeight.Length];
        for (int i = 0; i < this.ItemID.Length; i++)
        {
            data.ItemID[i] = this.ItemID[i];
            data.ItemNum[i] = this.ItemNum[i];
            data.ItemWeight[i] = this.ItemWeight[i];
        }
        data.FirstSpinRewardIndex = this.FirstSpinRewardIndex;
    }
}
/// <summary>
/// One item's inclusive range in GetReward's draw. A weight of 0 makes endindex smaller than
/// startindex.
/// </summary>
[System.Serializable]
public class ChancePart
{
    public int ID;
    public int startindex;
    public int endindex;
}


/// <summary>
/// Process-wide session state shared through static fields.
/// </summary>
public class GameData
{
    public static string[] sceneName = {"NewYork", "NewYork"};
    public static int carId = 0;
    public static bool EnteredGame = false;


    public static int seasonIndex = 0;
    public static int missionIndex = 0;
    public static int CarIndex = 4;
    public static int levelID = 0;

    /// <summary>
    /// LoadMapAIData uses this directly as the line number of the LevelAI row to read.
    /// </summary>
    public static int levelIndex = 0;
    public static int sceneIndex = 0;
    public static MatchType matchtype;
    public static int Laps = 1;
    public static string MapName;
    public static float LimitedTime;
    public static int StartNode;
    public static int EndNode;

    public static int ControlType = 0;
    public static float GravitySensitivity = 0.0f;
    public static int StoreItemMode = 0;
    public static bool OpenStoreOnMainMenu = false;
    public static int ChestType = 1;//1 is bronze chest, 2 silver chest, 3 gold chest
    public static NotEnoughType NEType = NotEnoughType.Null;
    public static SaleType SaType = SaleType.Null;
    public static int PassedGame = 0;

    public static int LevelToUnlock = 0;

    public static int LastPlayedLevelIndex = -1;
    public static bool ThisTimeSaleShowed = false;


    public static int SuccessTimes = 0;

    public static bool InPaintEgg = false;
    public static bool NeedFirstLoseUpgradeGuide = false;
    public static bool OnloadTutorial = false;
}

[Serializable]
public class LevelData
{
    public int LevelID;
    public int LevelIndex;
    public int SceneIndex;
    public string MapName;
    public MatchType Matchtype;
    public int LapNumber;
    /// <summary>
    /// Filled by LoadLevelData with MissionInfoParts entries.
    /// </summary>
    public LevelMission[] Missions;
    public int AllStarRewardID;
    public int AllStarRewardValue;
    public int StartNode;
    public int EndNode;
}


[Serializable]
public class LicenseLevelData
{
    public int LevelID;
    public int StartNode;
    public int EndNode;
    public float LimitedTime;
}


/// <summary>
/// Loaders fill only the first three fields. Finished and CompleteValue keep their defaults until a
/// caller changes them on the copies from GetLevelMission.
/// </summary>
[Serializable]
public class LevelMission
{
    public MissionType mtype;
    public int mvalue;
    public int mreward;
    public int expreward;
    public bool Finished = false;
    public float CompleteValue = 0;
}
