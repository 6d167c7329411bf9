// This class for saving data currently
[System.Serializable]
public class UserCarData
{

	/// <summary>
	/// Identifies the car in XGameConfigs; every lazy lookup of carData uses it.
	/// </summary>
	public int index;
	public bool owned;
	/// <summary>
	/// Levels for parts 0-3; GetUpgradeTime and IsReachMaxLevel treat 5 as the top level.
	/// </summary>
	public int engineLevel;
	public int suspensionLevel;
	public int transmissionLevel;
	public int nitroLevel;
	/// <summary>
	/// 0 means not yet set; the ColorIndex property then fills it in.
	/// </summary>
	public int colorIndex;
	/// <summary>
	/// Every constructor taking a car or racer creates 7 entries, all zero.
	/// </summary>
	public int[] colorStatus;

	/// <summary>
	/// Not serialized, so after loading it is null and each accessor re-fetches it by index.
	/// </summary>
	[System.NonSerialized]
	private DataCar carData;
	
	/// <summary>
	/// Leaves every field at its default; carData is looked up on first use.
	/// </summary>
	public UserCarData ()
	{
		
	}

	/// <summary>
	/// Starts with the car's first configured color and all levels at 0.
	/// </summary>
	public UserCarData (int carIndex)
	{
		index = carIndex;
		carData = XGameConfigs.instance.GetDataCar(index);
		colorIndex = carData.colorIndex[0];
		colorStatus = new int[7];

	}

	public UserCarData (DataCar carDataCar)
	{
		index = carDataCar.index;
		carData = carDataCar;
		colorIndex = carData.colorIndex[0];
		colorStatus = new int[7];
	}

	/// <summary>
	/// The racer's top-speed level becomes engineLevel and its car color is kept; the other levels
	/// stay 0.
	/// </summary>
	public UserCarData (XGameConfigs.Racer racer)
	{
		index = racer.carIndex;
		engineLevel = racer.topSpdLevel;
		colorIndex = racer.carColorIndex;
		carData = XGameConfigs.instance.GetDataCar(index);
		colorStatus = new int[7];
	}

	//utilities
	public int BuyType
	{
		get
		{
			// Every accessor below follows this pattern: fetch carData if missing, and if the
			// config has no such car return 1 (OffsetY returns 0) instead of dereferencing null.
			if (carData == null){
				carData = XGameConfigs.instance.GetDataCar(index);
			}
			if (carData == null) return 1;
			return carData.buyType;		
		}
	}

	public int TopSpeed
	{
		get
		{
			if (carData == null){
				carData = XGameConfigs.instance.GetDataCar(index);
			}
			if (carData == null) return 1;
			return carData.GetTopSpeed(engineLevel, transmissionLevel);			
		}
	}

	public int TopSpeedNext
	{	
		get
		{
			if (carData == null){
				carData = XGameConfigs.instance.GetDataCar(index);
			}
			if (carData == null) return 1;
			// Preview of the next upgrade, with engine and transmission both one level higher.
			return carData.GetTopSpeed(engineLevel + 1, transmissionLevel + 1);			
		}
	}

	public int ColorIndex
	{
		get
		{
			// A non-zero color is returned as is; otherwise the result (1 without config, else the
			// first configured color) is written back so later reads skip the lookup.
			if (colorIndex != 0)
				return colorIndex;
			
			if (carData == null){
				carData = XGameConfigs.instance.GetDataCar(index);
			}
			if (carData == null) return colorIndex = 1;
			return colorIndex = carData.colorIndex[0];
		}
	}

	public float MaxAcceleration
	{
		get
		{
			if (carData == null){
				carData = XGameConfigs.instance.GetDataCar(index);
			}
			if (carData == null) return 1;
			return carData.GetMaxAccleration(engineLevel, transmissionLevel);			
		}
	}

	public float MaxAccelerationNext
	{
		get
		{
			if (carData == null){
				carData = XGameConfigs.instance.GetDataCar(index);
			}
			if (carData == null) return 1;
			return carData.GetMaxAccleration(engineLevel + 1, transmissionLevel + 1);			
		}
	}

	public float NitroAcceleration
	{
		get
		{	
			if (carData != null)
				return carData.GetNitroAcceleration(nitroLevel);
			
			carData = XGameConfigs.instance.GetDataCar(index);
			if (carData == null) return 1;
			return carData.GetNitroAcceleration(nitroLevel);
		}
	}

	public float NitroAccelerationNext
	{
		get
		{
			if (carData != null)
				return carData.GetNitroAcceleration(nitroLevel + 1);
			
			carData = XGameConfigs.instance.GetDataCar(index);
			if (carData == null) return 1;
			return carData.GetNitroAcceleration(nitroLevel + 1);
		}
	}

	public float ControlScore
	{
		get
		{
			if (carData != null)
				return carData.GetControlScore(suspensionLevel);
			
			carData = XGameConfigs.instance.GetDataCar(index);
			if (carData == null) return 1;
			return carData.GetControlScore(suspensionLevel);
		}
	}

	public float ControlScoreNext
	{
		get
		{
			if (carData != null)
				return carData.GetControlScore(suspensionLevel + 1);
			
			carData = XGameConfigs.instance.GetDataCar(index);
			if (carData == null) return 1;
			return carData.GetControlScore(suspensionLevel + 1);
		}
	}

	public float BrakeAcceleration
	{
		get
		{
			if (carData != null)
				return carData.GetBrakeAcceleration(suspensionLevel);
			
			carData = XGameConfigs.instance.GetDataCar(index);
			if (carData == null) return 1;
			return carData.GetBrakeAcceleration(suspensionLevel);
		}
	}

	public float DriftAcceleration
	{
		get
		{
			if (carData != null)
				return carData.GetDriftAcceleration(suspensionLevel);
			
			carData = XGameConfigs.instance.GetDataCar(index);
			if (carData == null) return 1;
			return carData.GetDriftAcceleration(suspensionLevel);
		}
	}

	public float DriftNitroRatio
	{
		get
		{
			if (carData != null) {
				return carData.driftNitroRatio;
			}
			
			carData = XGameConfigs.instance.GetDataCar(index);
			if (carData == null) return 1;
			return carData.driftNitroRatio;
		}
	}

	public float MaxSteerAngle
	{
		get
		{
			if (carData != null) {
				return carData.GetMaxSteerAngle(suspensionLevel);
			}
			
			carData = XGameConfigs.instance.GetDataCar(index);
			if (carData == null) return 1;
			return carData.GetMaxSteerAngle(suspensionLevel);
		}
	}

	public float OffsetY
	{
		get
		{
			if (carData != null) {
				return carData.offsetY;
			}
			
			carData = XGameConfigs.instance.GetDataCar(index);
			if (carData == null) return 0;
			return carData.offsetY;
		}
	}

	//Jump race params
	public float JumpRaceTopSpeed{
		get{
			if (carData != null) {
				// Jump-race values depend on all four part levels together.
				return carData.GetJumpRaceTopSpeed(engineLevel, suspensionLevel, transmissionLevel, nitroLevel);
			}
			
			carData = XGameConfigs.instance.GetDataCar(index);
			if (carData == null) return 1;
			return carData.GetJumpRaceTopSpeed(engineLevel, suspensionLevel, transmissionLevel, nitroLevel);
		}
	}

	public float JumpRaceForce{
		get{
			if (carData != null) {
				return carData.GetJumpRaceForce(engineLevel, suspensionLevel, transmissionLevel, nitroLevel);
			}
			
			carData = XGameConfigs.instance.GetDataCar(index);
			if (carData == null) return 1;
			return carData.GetJumpRaceForce(engineLevel, suspensionLevel, transmissionLevel, nitroLevel);
		}
	}

	public float JumpRacePointerSpeed{
		get{
			if (carData != null) {
				return carData.GetJumpRacePointerSpeed(engineLevel, suspensionLevel, transmissionLevel, nitroLevel);
			}
			
			carData = XGameConfigs.instance.GetDataCar(index);
			if (carData == null) return 1;
			return carData.GetJumpRacePointerSpeed(engineLevel, suspensionLevel, transmissionLevel, nitroLevel);
		}
	}

	//Upgrade

	public void Upgrade(int partIndex)
	{
		// Stores the start time keyed by car, part and the level being upgraded from;
		// GetUpgradeTime reads it with the same key.
		GamePreferences.Instance.SetUpgradeCar(index, partIndex, GetCurrentLevel(partIndex), Utils.GetTimeNow());
	}

	public void UpgradeFinished(int partIndex)
	{
		// Clears the start time before the level rises, so the key matches the one Upgrade wrote.
		GamePreferences.Instance.SetUpgradeCar(index, partIndex, GetCurrentLevel(partIndex), 0);
		// Same part numbering as GetCurrentLevel, so any index above 2 raises nitro.
		if (partIndex == 0){
			engineLevel ++;
		}
		else if (partIndex == 1){
			suspensionLevel ++;
		}
		else if (partIndex == 2){
			transmissionLevel ++;
		}
		else nitroLevel ++;

		// Persists all four levels together after the increment.
		GamePreferences.Instance.UpgradeCarParts(index, engineLevel, suspensionLevel, transmissionLevel, nitroLevel);
	}

	public long GetUpgradeTime(int partIndex)
	{
		int level = GetCurrentLevel(partIndex);
		// Nothing to wait for at level 5 or above, or when no start time was stored (0 or less).
		if (level >= 5)	return 0;

		//check from preferences
		long startTime = GamePreferences.Instance.GetUpgradeCarTime(index, partIndex, GetCurrentLevel(partIndex));
		if (startTime <= 0) return 0;

		// Time left is the full duration minus elapsed time; for example, a 600 duration started
		// 200 ago leaves 400. It goes negative once overdue.
		return GetCarData().GetUpgradeTime(partIndex, GetCurrentLevel(partIndex)) - (Utils.GetTimeNow() - startTime);
	}

	public bool IsReachMaxLevel()
	{
		// True only when every part has reached level 5.
		if (engineLevel < 5) return false;
		if (suspensionLevel < 5) return false;
		if (transmissionLevel < 5) return false;
		if (nitroLevel < 5) return false;
		return true;
	}

	// For UI
	public int GetUpgradePrice(int partIndex)
	{		
		if (carData == null){
			carData = XGameConfigs.instance.GetDataCar(index);
		}
		if (carData == null) return 1;
		// Price of the upgrade from the part's current level.
		return carData.GetUpgradePrice(partIndex, GetCurrentLevel(partIndex));		
	}

	public int GetUpgradePriceType(int partIndex)
	{
		if (carData == null){
			carData = XGameConfigs.instance.GetDataCar(index);
		}
		if (carData == null) return 1;
		return carData.GetUpgradePriceType(partIndex, GetCurrentLevel(partIndex));		
	}

	/// <summary>
	/// Gets the cost of the part's next upgrade: up to three item ids, each with its number.
	/// </summary>
	public void GetUpgradeCost(int partIndex, 
		out int ID1, out int Num1, 
		out int ID2, out int Num2,
		out int ID3, out int Num3)
	{
		GetCarData().GetUpgradeCost(partIndex, GetCurrentLevel(partIndex), 
				   out ID1, out Num1, 
				   out ID2, out Num2,
		 		   out ID3, out Num3);
	}

	/// <summary>
	/// Returns null when the config has no such car; unlike the properties it has no fallback
	/// value.
	/// </summary>
	public DataCar GetCarData()
	{
		if (carData == null){
			carData = XGameConfigs.instance.GetDataCar(index);
		}
		return carData;
	}

	public int GetCurrentLevel(int partIndex)
	{
		// Part 0 is engine, 1 suspension, 2 transmission; any other index reads nitro.
		if (partIndex == 0) return engineLevel;
		if (partIndex == 1) return suspensionLevel;
		if (partIndex == 2) return transmissionLevel;
		return nitroLevel;
	}

	public int GetEngineLevel()
	{
		return engineLevel;
	}

	public int GetSuspensionLevel()
	{
		return suspensionLevel;
	}

	public int GetTransmissionLevel()
	{
		return transmissionLevel;
	}

	public int GetNitroLevel()
	{
		return nitroLevel;	
	}
}
