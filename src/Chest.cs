/*
 * Loads, saves and rolls chest rewards. Prize tables and chest timing and price data are kept in
 * static arrays indexed by the Type enum. They are filled from JSON text assets, either through
 * LoadFile or through the Init methods, which build default data. Roll first checks whether this
 * is the first opening of that chest type and returns a fixed reward if so. Otherwise it makes a
 * weighted random pick from the matching prize table. ChestScreenManager passes the currently
 * selected chest type into Roll.
 */
using MiniJSONs;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Chest
{
    /// <summary>
    /// Outer index is (int)Type: 0 Copper, 1 Sliver, 2 Gold. Each inner array is the list of
    /// weighted prizes for that chest.
    /// </summary>
    public static PrizeEntry[][] _prizeTables;
    /// <summary>
    /// Indexed by (int)Type in the same way, so the order of the array must follow the enum values.
    /// </summary>
    public static ChestData[] _chestData;
    /// <summary>
    /// The bool results of both loaders are ignored. If a text asset is missing or empty, the array
    /// it would fill keeps its previous contents, which may be null.
    /// </summary>
    public static void LoadFile()
    {
        LoadPrizeTables();
        LoadChestData();
    }
    #region Json

    public static bool SavePrizeTables()
    {
        // A null or empty table set writes nothing, so an existing file is not replaced by an
        // empty one.
        if (_prizeTables == null || _prizeTables.Length <= 0)
            return false;
        // Points at the same relative path that LoadPrizeTables later reads through
        // Resources.Load("Text/Chest/Chest").
        string path = Application.dataPath + "/Resources/Text/Chest/Chest.txt";

        List<object> tilesList = new List<object>();
        List<object> prizesList = new List<object>();

        foreach (var table in _prizeTables)
        {
            // One list is reused for every table. Clearing it is safe because Json.Serialize has
            // already turned the previous table into a string.
            tilesList.Clear();
            foreach (var t in table)
            {
                tilesList.Add(t.ToJson());
            }
            // The stored format is nested: each table becomes a JSON string holding an array of
            // PrizeEntry JSON strings. The outer array therefore contains strings, not objects.
            prizesList.Add(Json.Serialize(tilesList));
        }
        string prizeTableJson = Json.Serialize(prizesList);

        using (StreamWriter sw = File.CreateText(path))
        {
            sw.WriteLine(prizeTableJson);
            sw.Close();
        }

        return true;

    }

    public static bool LoadPrizeTables()
    {
        TextAsset text = Resources.Load<TextAsset>("Text/Chest/Chest");
        if (text == null || string.IsNullOrEmpty(text.text))
            return false;
        // Reverses the nesting used by SavePrizeTables. The outer array yields one string per
        // table, and each string is deserialized again.
        IList<object> typeList = Json.Deserialize(text.text) as IList<object>;
        if (typeList == null || typeList.Count <= 0)
            return false;
        _prizeTables = new PrizeEntry[typeList.Count][];

        int i = 0;
        // The loop variable is typed as string, so any element that is not a string throws
        // InvalidCastException instead of being skipped.
        foreach (string json in typeList)
        {
            IList<object> row = Json.Deserialize(json) as IList<object>;

            int j = 0;
            PrizeEntry[] prizeEntries = new PrizeEntry[row.Count];
            foreach (string entryJson in row)
            {
                PrizeEntry prizeEntry = new PrizeEntry();
                prizeEntries[j] = prizeEntry.Parse(entryJson);
                j++;
            }
            _prizeTables[i] = prizeEntries;
            i++;
        }
        return true;
    }
    public static void InitPrizeTables()
    {
        // Builds three tables in Type order. Each holds one PrizeEntry with two default Entry
        // items and weight 0, which a roll can still return because the pick compares result <=
        // offset.
        _prizeTables = new PrizeEntry[][] 
        { 
            new PrizeEntry[] 
            {
                new PrizeEntry().InitEntry()
            },
            new PrizeEntry[]
            {
                new PrizeEntry().InitEntry()
            },
            new PrizeEntry[]
            {
                new PrizeEntry().InitEntry()
            }
        };
    }

    [Serializable]
    public class Entry
    {
        public CelebrationRewardType itemType;
        public PropType propType;
        public AttributeType upgradeTokenType;
        public int min = 1;
        public int max = 1;
        public Entry()
        {
            itemType = CelebrationRewardType._notset;
            min = 1;
            max = 1;
            propType = PropType._notset;
            upgradeTokenType = AttributeType.NOTSET;
        }
        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }
        public Entry Parse(string json)
        {
            // Overwrites only the fields present in the JSON. Missing fields keep the constructor
            // defaults, such as min and max of 1.
            JsonUtility.FromJsonOverwrite(json, this);
            return this;
        }
    }

    [Serializable]
    public class PrizeEntry
    {
        public Entry[] entries;
        /// <summary>
        /// Relative weight inside its table. It is not a probability, so weights do not need to add
        /// up to 1.
        /// </summary>
        public float weight;
        public PrizeEntry() { }
        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }
        public PrizeEntry Parse(string json)
        {
            JsonUtility.FromJsonOverwrite(json, this);
            return this;
        }
        public PrizeEntry InitEntry()
        {
            // Two placeholder entries, each with the constructor defaults.
            entries = new Entry[] { new Entry(), new Entry() };
            return this;
        }

    }
    public enum Type
    {
        Copper = 0,
        Sliver = 1,
        Gold = 2
    }

    public class ChestData
    {
        public Type type;
        public float hours;
        public int pricePerUnit;
        public int unit;
        public ChestData() { }
        public ChestData(Type type, float hours)
        {
            this.type = type;
            this.hours = hours;
        }
        public string ToJson()
        {
            return JsonUtility.ToJson(this);
        }

        public ChestData Parse(string json)
        {
            JsonUtility.FromJsonOverwrite(json, this);
            return this;
        }

        public int CalcPriceForOpenInmmediately(TimeSpan ts)
        {
            // Cost to skip the wait: remaining minutes divided by unit, rounded up, then
            // multiplied by pricePerUnit. For example, 45 minutes with unit 30 and pricePerUnit 2
            // gives ceil(1.5) = 2, so the cost is 4. unit must not be zero.
            return Mathf.CeilToInt((float)ts.TotalMinutes / unit) * pricePerUnit;
        }

        public int GetTotalPrice()
        {
            return unit * pricePerUnit;

        }
    }
    public static void InitChestData()
    {
        // pricePerUnit and unit are left at 0 here, so they have to be set in the saved file
        // before prices make sense.
        _chestData = new ChestData[]
        {
            new ChestData(Type.Copper,4.5f),            
            new ChestData(Type.Sliver,2.5f),
            new ChestData(Type.Gold,0)
        };
        // Writes the defaults straight back to ChestData.txt, replacing whatever was there.
        SaveChestData();
    }
    public static bool SaveChestData()
    {
        if (_chestData == null || _chestData.Length <= 0)
            return false;
        string path = Application.dataPath + "/Resources/Text/Chest/ChestData.txt";

        List<object> datalist = new List<object>();
        foreach (var data in _chestData)
        {
            datalist.Add(data.ToJson());
        }
        string dataListJson = Json.Serialize(datalist);

        using (StreamWriter sw = File.CreateText(path))
        {
            sw.WriteLine(dataListJson);
            sw.Close();
        }

        return true;

    }
    public static bool LoadChestData()
    {
        TextAsset text = Resources.Load<TextAsset>("Text/Chest/ChestData");
        if (text == null || string.IsNullOrEmpty(text.text))
            return false;
        IList<object> dataStringList = Json.Deserialize(text.text) as IList<object>;
        if (dataStringList == null || dataStringList.Count <= 0)
            return false;
        _chestData = new ChestData[dataStringList.Count];

        int i = 0;
        // Each element must be a JSON string for one ChestData, the same form that SaveChestData
        // writes.
        foreach (string json in dataStringList)
        {
            ChestData data = new ChestData();
            _chestData[i] = data.Parse(json);
            i++;
        }
        return true;
    }


    #endregion

    #region Get the Prize

    private static bool HasAvailableCharacterTokens()
    {
        return GameDataInfo.Instance.GetNeedFragmentsSum() > 0;
    }

    private static PrizeEntry RollFromPrizeEntry(Type chestType)
    {
        float weightSum = 0;
        // First pass totals the weights. For example, weights 1 and 3 give a total of 4.
        for (int j = 0; j < _prizeTables[(int)chestType].Length; j++)
        {
            PrizeEntry entry = _prizeTables[(int)chestType][j];
            weightSum = weightSum + entry.weight;
        }

        // Scales a float from the inclusive range 0 to 1 up to the total. For example, 0.3 × 4 =
        // 1.2.
        float result = UnityEngine.Random.Range(0.0f, 1.0f) * weightSum;

        float offset = 0;
        // Second pass walks the running total until the roll falls within it. With 1.2, the offset
        // after entry 0 is 1, which is too small; after entry 1 it is 4, so entry 1 is returned.
        for (int i = 0; i < _prizeTables[(int)chestType].Length; i++)
        {
            PrizeEntry entry = _prizeTables[(int)chestType][i];
            offset = offset + entry.weight;
            if (result <= offset)
            {
                return entry;
            }

        }

        // Reached only when the table is empty. With zero total weight, result is 0 and the first
        // entry matches 0 <= 0.
        return null;
    }
    
    public static PrizeEntry Roll(Type chestType)
    {
        // RewardForFirstOpen increments the opened counter for this chest type on every call.
        // Calling Roll therefore always counts as an opening, even when the weighted table decides
        // the prize.
        PrizeEntry prizeEntry = RewardForFirstOpen(chestType);
        if (prizeEntry != null)
            return prizeEntry;
        prizeEntry = RollFromPrizeEntry(chestType);
        // A missing pick or a prize with no entries is logged and turned into null, so callers
        // must handle null.
        if (prizeEntry == null || prizeEntry.entries == null || prizeEntry.entries.Length < 1)
        {
            Debug.LogError("A rewardAmount was empty, how did this happen?");
            return null;
        }
        return prizeEntry;
    }

    private static Chest.PrizeEntry RewardForFirstOpen(Chest.Type chestType)
    {
        Chest.PrizeEntry result = new Chest.PrizeEntry();
        // Exactly three slots. Each chest type below fills slot 0 with coins, slot 1 with keys and
        // slot 2 with its own special reward.
        result.entries = new Chest.Entry[3];
        GameDataInfo instance = GameDataInfo.Instance;
        Chest.Entry entry = null;
        if (chestType == Chest.Type.Sliver)
        {
            instance.amountOfSliverChestsOpened++;
            // The fixed reward is given only when the counter reaches exactly 1. From the second
            // opening on, this method returns null and Roll falls back to the weighted table.
            if (instance.amountOfSliverChestsOpened == 1)
            {
                entry = new Chest.Entry();
                entry.itemType = CelebrationRewardType.coins;
                entry.min = 300;
                entry.max = 600;
                result.entries[0] = entry;
                entry = new Chest.Entry();
                entry.itemType = CelebrationRewardType.keys;
                entry.min = 2;
                entry.max = 5;
                result.entries[1] = entry;
                entry = new Chest.Entry();
                entry.itemType = CelebrationRewardType.powerup;
                entry.propType = PropType.scorebooster;
                entry.min = 1;
                entry.max = 2;
                result.entries[2] = entry;


                return result;
            }
        }
        else if (chestType == Chest.Type.Gold)
        {
            instance.amountOfGoldChestsOpened++;
            if (instance.amountOfGoldChestsOpened == 1)
            {
                entry = new Chest.Entry();
                entry.itemType = CelebrationRewardType.coins;
                entry.min = 1000;
                entry.max = 3000;
                result.entries[0] = entry;
                entry = new Chest.Entry();
                entry.itemType = CelebrationRewardType.keys;
                entry.min = 5;
                entry.max = 15;
                result.entries[1] = entry;
                entry = new Chest.Entry();
                entry.itemType = CelebrationRewardType.powerup;
                entry.propType = PropType.headsprint;
                entry.min = 2;
                entry.max = 3;
                result.entries[2] = entry;


                return result;
            }
        }
        else if (chestType == Chest.Type.Copper)
        {
            instance.amountOfCopperChestsOpened++;
            if (instance.amountOfCopperChestsOpened == 1)
            {
                entry = new Chest.Entry();
                entry.itemType = CelebrationRewardType.coins;
                entry.min = 100;
                entry.max = 300;
                result.entries[0] = entry;
                entry = new Chest.Entry();
                entry.itemType = CelebrationRewardType.keys;
                entry.min = 1;
                entry.max = 2;
                result.entries[1] = entry;
                entry = new Chest.Entry();
                entry.itemType = CelebrationRewardType.AttributeToken;
                entry.upgradeTokenType = AttributeType.CM;
                entry.min = 10;
                entry.max = 20;
                result.entries[2] = entry;


                return result;
            }
        }
        // Also returned for a Type value outside the three named members. In that case no counter
        // is changed.
        return null;
    }
    #endregion



}


public class ChestScreenManager {
    public static Chest.PrizeEntry OpenChest()
    {
        Chest.PrizeEntry result = null;
        // chestTypeOfOpened must be set before this call. A value outside the three enum members
        // logs a warning and returns null.
        if (ChestScreenManager.chestTypeOfOpened == Chest.Type.Sliver)
        {
            result = Chest.Roll(Chest.Type.Sliver);
        }
        else if (ChestScreenManager.chestTypeOfOpened == Chest.Type.Gold)
        {
            result = Chest.Roll(Chest.Type.Gold);
        }
        else if (ChestScreenManager.chestTypeOfOpened == Chest.Type.Copper)
        {
            result = Chest.Roll(Chest.Type.Copper);
        }
        else
        {
            UnityEngine.Debug.LogWarning("RewardManger Use this method for unknown prize only: MB, SMB,WCMB,WCSMB and MMB.");
        }
        return result;
    }

    /// <summary>
    /// Shared static selection that OpenChest reads. It defaults to Copper, the enum's zero value.
    /// </summary>
    public static Chest.Type chestTypeOfOpened;

}
