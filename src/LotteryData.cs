/*
 * Builds weighted drop tables for three chests from loaded lottery records and draws one reward
 * per opening. Init walks every record once. For each chest it builds a list of item sections
 * whose inclusive index ranges tile 1 to that chest's total weight, plus a separate list of
 * guaranteed items. Each OpenChest method reads that chest's opened count from PlayerData. On a
 * multiple of five it takes from the guaranteed list; otherwise it rolls an integer in the chest's
 * range and scans the sections for the one that contains it. Init must run before any OpenChest
 * call, because the lists stay null until then.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class LotteryData {
    /// <summary>
    /// Raw rows from DataLoader; they are only read while Init builds the tables.
    /// </summary>
    LotteryItemRecord[] lotteryrecords;

    /// <summary>
    /// After Init each total equals the sum of that chest's positive weights, and it is the top of
    /// that chest's roll range.
    /// </summary>
    private int chest1totalweight;//开启宝箱1的总权重值
    private int chest2totalweight;//开启宝箱2的总权重值
    private int chest3totalweight;//开启宝箱3的总权重值

    /// <summary>
    /// Weighted sections for each chest, in record order, with back-to-back ranges so a roll
    /// matches at most one section.
    /// </summary>
    ArrayList Chest1ItemList;
    ArrayList Chest2ItemList;
    ArrayList Chest3ItemList;

    /// <summary>
    /// Guaranteed rewards for each chest; their range fields are not read and are set to 0.
    /// </summary>
    ArrayList Chest1FiveMustHaveList;
    ArrayList Chest2FiveMustHaveList;
    ArrayList Chest3FiveMustHaveList;

    /// <summary>
    /// Holds the latest roll or index for each chest; it is reset to 0 at the start of every open.
    /// </summary>
    private int chest1random;
    private int chest2random;
    private int chest3random;

    /// <summary>
    /// Scratch reference shared by all three OpenChest methods.
    /// </summary>
    private LotterySection tmpsection;

    public void Init()
    {
        lotteryrecords = DataLoader.GetLotteryData();

        // Totals start at 1 so the first section begins at index 1, which is the lowest possible
        // roll.
        chest1totalweight = 1;
        chest2totalweight = 1;
        chest3totalweight = 1;

        Chest1ItemList = new ArrayList();
        Chest2ItemList = new ArrayList();
        Chest3ItemList = new ArrayList();

        Chest1FiveMustHaveList = new ArrayList();
        Chest2FiveMustHaveList = new ArrayList();
        Chest3FiveMustHaveList = new ArrayList();

        for(int i=0;i<lotteryrecords.Length; i++)
        {
            // Weights of zero or below leave the item out of this chest's weighted draw.
            if (lotteryrecords[i].Chest1Weight > 0)
            {
                // The section covers total to total+weight-1; for example, weights 3 then 5 give
                // 1..3 and 4..8, leaving the running total at 9.
                Chest1ItemList.Add(new LotterySection(lotteryrecords[i].ItemID, lotteryrecords[i].ItemNum, chest1totalweight, chest1totalweight + lotteryrecords[i].Chest1Weight-1));
                chest1totalweight += lotteryrecords[i].Chest1Weight;
            }
            if (lotteryrecords[i].Chest2Weight > 0)
            {
                Chest2ItemList.Add(new LotterySection(lotteryrecords[i].ItemID, lotteryrecords[i].ItemNum, chest2totalweight, chest2totalweight + lotteryrecords[i].Chest2Weight - 1));
                chest2totalweight += lotteryrecords[i].Chest2Weight;
            }
            if (lotteryrecords[i].Chest3Weight > 0)
            {
                Chest3ItemList.Add(new LotterySection(lotteryrecords[i].ItemID, lotteryrecords[i].ItemNum, chest3totalweight, chest3totalweight + lotteryrecords[i].Chest3Weight - 1));
                chest3totalweight += lotteryrecords[i].Chest3Weight;
            }
            if (lotteryrecords[i].Chest1FiveMustHave)
            {
                Chest1FiveMustHaveList.Add(new LotterySection(lotteryrecords[i].ItemID, lotteryrecords[i].ItemNum, 0, 0));
            }
            if (lotteryrecords[i].Chest2FiveMustHave)
            {
                Chest2FiveMustHaveList.Add(new LotterySection(lotteryrecords[i].ItemID, lotteryrecords[i].ItemNum, 0, 0));
            }
            if (lotteryrecords[i].Chest3FiveMustHave)
            {
                Chest3FiveMustHaveList.Add(new LotterySection(lotteryrecords[i].ItemID, lotteryrecords[i].ItemNum, 0, 0));
            }
        }
        // Removes the leading 1 so each total is the plain weight sum, 8 in the example above.
        chest1totalweight--;
        chest2totalweight--;
        chest3totalweight--;
    }

    /// <summary>
    /// Returns id 1 and num 0 when nothing matches, for example when the chest has no weighted
    /// items, or on a fifth opening no guaranteed entry.
    /// </summary>
    public void OpenChest1(out int id, out int num)
    {
        id = 1;
        num = 0;
        chest1random = 0;

        //达到必出掉落条件取第一位
        if ((PlayerData.Instance.GetChest1Opened() % 5) == 0)
        {
            // Reached on any opened count divisible by five, zero included.
            if (Chest1FiveMustHaveList.Count == 0) return;
            // Indexes with chest1random while it is still 0, so the first guaranteed entry is the
            // one returned.
            tmpsection = (LotterySection)Chest1FiveMustHaveList[chest1random];
            chest1random = Random.Range(0, Chest1FiveMustHaveList.Count);

            id = tmpsection.itemid;
            num = tmpsection.itemnum;
        }
        else
        {
            // Unity's integer Random.Range excludes its maximum, so this rolls 1 to total
            // inclusive; with the example total of 8, a roll of 5 lands in 4..8.
            chest1random = Random.Range(1, chest1totalweight + 1);
            // Linear scan; the first section whose inclusive range holds the roll sets the
            // outputs.
            for (int i = 0; i < Chest1ItemList.Count; i++)
            {
                tmpsection = (LotterySection)Chest1ItemList[i];
                if (chest1random >= tmpsection.startindex && chest1random <= tmpsection.endindex)
                {
                    id = tmpsection.itemid;
                    num = tmpsection.itemnum;
                    break;
                }
            }
        }
   }
    /// <summary>
    /// Same flow as OpenChest1, using chest 2's opened count, lists and total.
    /// </summary>
    public void OpenChest2(out int id, out int num)
    {
        id = 1;
        num = 0;
        chest2random = 0;

        //达到必出掉落条件取第一位
        if ((PlayerData.Instance.GetChest2Opened() % 5) == 0)
        {
            if (Chest2FiveMustHaveList.Count == 0) return;
            tmpsection = (LotterySection)Chest2FiveMustHaveList[chest2random];
            chest2random = Random.Range(0, Chest2FiveMustHaveList.Count);

            id = tmpsection.itemid;
            num = tmpsection.itemnum;
        }
        else
        {
            chest2random = Random.Range(1, chest2totalweight + 1);
            for (int i = 0; i < Chest2ItemList.Count; i++)
            {
                tmpsection = (LotterySection)Chest2ItemList[i];
                if (chest2random >= tmpsection.startindex && chest2random <= tmpsection.endindex)
                {
                    id = tmpsection.itemid;
                    num = tmpsection.itemnum;
                    break;
                }
            }
        }

    }
    /// <summary>
    /// Same flow as OpenChest1, using chest 3's opened count, lists and total.
    /// </summary>
    public void OpenChest3(out int id, out int num)
    {
        id = 1;
        num = 0;
        chest3random = 0;

        //达到必出掉落条件取第一位
        if ((PlayerData.Instance.GetChest3Opened() % 5) == 0)
        {
            if (Chest3FiveMustHaveList.Count == 0) return;
            tmpsection = (LotterySection)Chest3FiveMustHaveList[chest3random];
            chest3random = Random.Range(0, Chest3FiveMustHaveList.Count);

            id = tmpsection.itemid;
            num = tmpsection.itemnum;
        }
        else
        {
            chest3random = Random.Range(1, chest3totalweight + 1);
            for (int i = 0; i < Chest3ItemList.Count; i++)
            {
                tmpsection = (LotterySection)Chest3ItemList[i];
                if (chest3random >= tmpsection.startindex && chest3random <= tmpsection.endindex)
                {
                    id = tmpsection.itemid;
                    num = tmpsection.itemnum;
                    break;
                }
            }
        }

    }
}

[System.Serializable]
public class LotteryItemRecord{
    public int RecordID;
    public int ItemID;
    public int ItemNum;

    public int Chest1Weight;
    public int Chest2Weight;
    public int Chest3Weight;

    public bool Chest1FiveMustHave;
    public bool Chest2FiveMustHave;
    public bool Chest3FiveMustHave;
}

[System.Serializable]
public class LotterySection
{
    public int itemid;
    public int itemnum;
    public int startindex;
    public int endindex;

    public LotterySection(int id,int num,int start,int end)
    {
        itemid = id;
        itemnum = num;
        startindex = start;
        endindex = end;
    }
}
