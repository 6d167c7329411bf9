/*
 * Serializable definition of one car: base driving stats, jump-race stats and flat upgrade tables,
 * plus getters that add the bonus for a chosen upgrade level to a base stat. Upgrade tables are
 * laid out in blocks of five entries per part, and each getter reads one entry from its own block:
 * offset 0 with the engine level, 5 with the suspension or control level, 10 with the transmission
 * level and 15 with the nitro level. A level L reads index offset + L - 1, so only that level's
 * entry is added, never a sum of lower ones, and level 0 adds nothing. The private fields only
 * carry each bonus from its lookup to the return.
 */
using System;
using UnityEngine;

[Serializable]
public class DataCar
{
    public int index;
    public string carCode;
    public string carName;
    public string carRank;
    public int buyType;
    public int buyPrice;
    public int topSpeed;
    public float driftNitroRatio;
    public float maxAcceleration;
    public float nitroAcceleration;
    public float brakeAcceleration;
    public float driftAcceleration;
    public float maxSteerAngle;
    public float accelSpeed;
    public int controlScore;
    public int initScore;
    public int maxScore;
    public float offsetY;
    public float offsetZ;
    public int CarPiecesIndex;
    public int CarPiecesNum;

    public float JumpRaceTopSpeed;
    public float JumpRaceForce;
    public float JumpRacePointerSpeed;


    /// <summary>
    /// Parallel upgrade arrays: the price, price type, time and item arrays are indexed type * 5 +
    /// currentLevel by the GetUpgrade methods, and the stat arrays are indexed block offset + level
    /// - 1 by the stat getters.
    /// </summary>
    public int[] upgradePart;
    public int[] upgradePriceType;
    public int[] upgradePrice;
    public int[] upgradeTime;
    public int[] upgradeTopSpeed;
    public float[] upgradeMaxAcceleration;
    public float[] upgradeNitroAcceleration;
    public float[] upgradeBrakeAcceleration;
    public float[] upgradeDriftAcceleration;
    public float[] upgradeMaxSteerAngle;
    public int[] scoreControl;
    public int[] scoreTotal;
    /// <summary>
    /// Up to three item requirements per upgrade step, each an ID array paired with a count array
    /// read at the same index.
    /// </summary>
    public int[] Item1ID;
    public int[] Item1Num;
    public int[] Item2ID;
    public int[] Item2Num;
    public int[] Item3ID;
    public int[] Item3Num;

    /// <summary>
    /// The jump-race bonus arrays use all four blocks: engine at 0, suspension at 5, transmission
    /// at 10 and nitro at 15.
    /// </summary>
    public float[] JumpRaceTopSpeedUP;
    public float[] JumpRaceForceUP;
    public float[] JumpRacePointerSpeedUP;
    
    public DecalData[] Decals;
    public Color color;
    public UnityEngine.Object standard;
    public UnityEngine.Object lowpoly;
    public UnityEngine.Object JumpCar;

    /// <summary>
    /// Seven color IDs, one per palette slot; the car view builds each slot's sprite name as
    /// ICON_carpaint_ followed by the ID, and the array starts as seven zeros.
    /// </summary>
    public int[] colorIndex = new int[7];
    
    /// <summary>
    /// Scratch values written by the getters right before they are summed; each call overwrites
    /// them, so nothing carries over between calls.
    /// </summary>
    private int enginecausedtopspeed;
    private int transmissioncausedtopspeed;
    private float enginecausedacc;
    private float transcausedacc;
    private float nitrocausednitroacc;
    private float controlcausedcontrolscore;
    private float suspensioncausedbrakeacc;
    private float suspensioncauseddriftacc;
    private float suspensioncausedsteer;

    /// <summary>
    /// Shared by all three jump-race getters, each of which resets all four values before summing.
    /// </summary>
    private float ECausedValue;
    private float SCausedValue;
    private float TCausedValue;
    private float NCausedValue;
    public int GetTopSpeed(int engineLevel, int transmissionLevel)
    {
        // Levels outside 0..5 are clamped, so GetTopSpeed(2, 7) reads upgradeTopSpeed[1] for the
        // engine and upgradeTopSpeed[14] for the transmission, and returns topSpeed plus both.
        engineLevel = Mathf.Clamp(engineLevel, 0, 5);
        transmissionLevel = Mathf.Clamp(transmissionLevel, 0, 5);

        if (transmissionLevel == 0)
        {
            transmissioncausedtopspeed = 0;
        }
        else
        {
            transmissioncausedtopspeed = upgradeTopSpeed[10 + transmissionLevel - 1];
        }

        if (engineLevel == 0)
        {
            enginecausedtopspeed = 0;
        }
        else
        {
            enginecausedtopspeed = upgradeTopSpeed[engineLevel - 1];
        }
        return topSpeed + enginecausedtopspeed + transmissioncausedtopspeed;
    }

    public float GetMaxAccleration(int engineLevel, int transmissionLevel)
    {
        engineLevel = Mathf.Clamp(engineLevel, 0, 5);
        transmissionLevel = Mathf.Clamp(transmissionLevel, 0, 5);

        if (transmissionLevel == 0) {
            transcausedacc = 0f;
        } else {
            transcausedacc = upgradeMaxAcceleration[10 + transmissionLevel - 1];
        }

        if (engineLevel == 0) {
            enginecausedacc = 0f;
        } else {
            enginecausedacc = upgradeMaxAcceleration[engineLevel - 1];
        }
        return maxAcceleration + enginecausedacc + transcausedacc;
    }

    public float GetNitroAcceleration(int nitroLevel)
    {
        nitroLevel = Mathf.Clamp(nitroLevel, 0, 5);
        if (nitroLevel == 0)
        {
            nitrocausednitroacc = 0f;
        }
        else
        {
            // Nitro level 3 reads index 17, the third entry of the fourth block.
            nitrocausednitroacc = upgradeNitroAcceleration[15 + nitroLevel - 1];
        }

        return nitroAcceleration + nitrocausednitroacc;
    }

    public float GetControlScore(int controlLevel)
    {
        controlLevel = Mathf.Clamp(controlLevel, 0, 5);

        if (controlLevel == 0)
        {
            controlcausedcontrolscore = 0;
        }
        else
        {
            // Control shares the 5..9 block with suspension, so controlLevel 1 reads
            // scoreControl[5]; entries 0..4 of scoreControl are not read here.
            controlcausedcontrolscore = scoreControl[5 + controlLevel - 1];
        }

        return controlScore + controlcausedcontrolscore;
    }

    public float GetBrakeAcceleration(int suspensionLevel)
    {
        suspensionLevel = Mathf.Clamp(suspensionLevel, 0, 5);

        if (suspensionLevel == 0)
        {
            suspensioncausedbrakeacc = 0;
        }
        else
        {
            suspensioncausedbrakeacc = upgradeBrakeAcceleration[5 + suspensionLevel - 1];
        }

        return brakeAcceleration + suspensioncausedbrakeacc;
    }

    public float GetDriftAcceleration(int suspensionLevel)
    {
        suspensionLevel = Mathf.Clamp(suspensionLevel, 0, 5);

        if (suspensionLevel == 0) {
            suspensioncauseddriftacc = 0;
        } else {
            suspensioncauseddriftacc = upgradeDriftAcceleration[5 + suspensionLevel - 1];
        }

        return driftAcceleration + suspensioncauseddriftacc;
    }

    public float GetMaxSteerAngle(int suspensionLevel)
    {
        suspensionLevel = Mathf.Clamp(suspensionLevel, 0, 5);
        if (suspensionLevel == 0)
        {
            suspensioncausedsteer = 0f;
        }
        else
        {
            suspensioncausedsteer = upgradeMaxSteerAngle[5 + suspensionLevel - 1];
        }

        return maxSteerAngle + suspensioncausedsteer;
    }
    /// <summary>
    /// currentLevel is neither clamped nor reduced by one: type 2 at level 3 reads index 13, and
    /// level 0 reads the first entry of the block, so callers must keep it within 0..4 to stay
    /// inside the type's block.
    /// </summary>
    public int GetUpgradeTime(int type, int currentLevel)
    {
        return upgradeTime[type * 5 + currentLevel];
    }

    public int GetUpgradePriceType(int type, int currentLevel)
    {
        return upgradePriceType[type * 5 + currentLevel];
    }

    public int GetUpgradePrice(int type, int currentLevel)
    {
        return upgradePrice[type * 5 + currentLevel];
    }

    /// <summary>
    /// Returns three item ID and count pairs for one upgrade step, all read at the same index the
    /// other upgrade getters use.
    /// </summary>
    public void GetUpgradeCost(int type, int currentLevel,out int ID1,out int Num1,out int ID2,out int Num2,out int ID3,out int Num3)
    {
        ID1 = Item1ID[type * 5 + currentLevel];
        ID2 = Item2ID[type * 5 + currentLevel];
        ID3 = Item3ID[type * 5 + currentLevel];
        Num1 = Item1Num[type * 5 + currentLevel];
        Num2 = Item2Num[type * 5 + currentLevel];
        Num3 = Item3Num[type * 5 + currentLevel];
    }

    /// <summary>
    /// Unlike the clamped getters, these four levels go straight into the index, so each must be
    /// 0..5; with E=1, S=0, T=2 and N=0 the result is JumpRaceTopSpeed + JumpRaceTopSpeedUP[0] +
    /// JumpRaceTopSpeedUP[11].
    /// </summary>
    public float GetJumpRaceTopSpeed(int Elevel, int Slevel, int Tlevel, int Nlevel)
    {

        if (Elevel == 0) {
            ECausedValue = 0f;
        } else {
            ECausedValue = JumpRaceTopSpeedUP[0 + Elevel - 1];
        }

        if (Slevel == 0) {
            SCausedValue = 0f;
        } else {
            SCausedValue = JumpRaceTopSpeedUP[5 + Slevel - 1];
        }

        if (Tlevel == 0) {
            TCausedValue = 0f;
        } else {
            TCausedValue = JumpRaceTopSpeedUP[10 + Tlevel - 1];
        }

        if (Nlevel == 0) {
            NCausedValue = 0f;
        } else {
            NCausedValue = JumpRaceTopSpeedUP[15 + Nlevel - 1];
        }

        return JumpRaceTopSpeed + ECausedValue + SCausedValue + TCausedValue + NCausedValue;
    }

    /// <summary>
    /// Same block layout and unclamped levels as GetJumpRaceTopSpeed, applied to JumpRaceForceUP.
    /// </summary>
    public float GetJumpRaceForce(int Elevel, int Slevel, int Tlevel, int Nlevel)
    {

        if (Elevel == 0)
        {
            ECausedValue = 0f;
        }
        else
        {
            ECausedValue = JumpRaceForceUP[0 + Elevel - 1];
        }

        if (Slevel == 0)
        {
            SCausedValue = 0f;
        }
        else
        {
            SCausedValue = JumpRaceForceUP[5 + Slevel - 1];
        }

        if (Tlevel == 0)
        {
            TCausedValue = 0f;
        }
        else
        {
            TCausedValue = JumpRaceForceUP[10 + Tlevel - 1];
        }

        if (Nlevel == 0)
        {
            NCausedValue = 0f;
        }
        else
        {
            NCausedValue = JumpRaceForceUP[15 + Nlevel - 1];
        }

        return JumpRaceForce + ECausedValue + SCausedValue + TCausedValue + NCausedValue;
    }

     /// <summary>
     /// Same pattern again, applied to JumpRacePointerSpeedUP.
     /// </summary>
     public float GetJumpRacePointerSpeed(int Elevel, int Slevel, int Tlevel, int Nlevel)
     {
         if (Elevel == 0)
         {
             ECausedValue = 0f;
         }
         else
         {
             ECausedValue = JumpRacePointerSpeedUP[0 + Elevel - 1];
         }

         if (Slevel == 0)
         {
             SCausedValue = 0f;
         }
         else
         {
             SCausedValue = JumpRacePointerSpeedUP[5 + Slevel - 1];
         }

         if (Tlevel == 0)
         {
             TCausedValue = 0f;
         }
         else
         {
             TCausedValue = JumpRacePointerSpeedUP[10 + Tlevel - 1];
         }

         if (Nlevel == 0)
         {
             NCausedValue = 0f;
         }
         else
         {
             NCausedValue = JumpRacePointerSpeedUP[15 + Nlevel - 1];
         }

         return JumpRacePointerSpeed + ECausedValue + SCausedValue + TCausedValue + NCausedValue;
     }
}
