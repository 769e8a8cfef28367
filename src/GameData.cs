/*
 * Holds the game's data tables and saved progress. In Awake it may wipe PlayerPrefs, loads each
 * progress set, and then back-fills unlock missions for slots owned beyond the starting counts.
 * Other code reads car stats and prices through it and reports progress for daily quests and
 * missions. Each counter compares progress with its target row, marks completion once, raises the
 * available-quest count and saves.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class GameData : MonoBehaviour
{
    public static GameData Instance;
    public CarRunManager CarRunManager;

    public CarsInfor CarsInfor;
    public ExpInfors ExpInfors;
    public CarsData CarData;
    public QuickBuyDatas QuickBuyDatas;
    public DailyQuestDatas DailyQuestDatas;
    public BackgroundDatas BackgroundDatas;
    public MissionDatas MissionDatas;
    public AchievenemtInfors AchievenemtInfors;
    public MissionInfors MissionInfors;
    public DailyQuestInfors DailyQuestInfors;
    public BackgroundInfors BackgroundInfors;

    public SlotShopInfors ParkingSlot;
    public SlotShopInfors RunningSlot;

    public ShopGemInfors ShopGemInfors;

    public Sprite CoinSprite;
    public Sprite GemSprite;

    private void Awake()
    {
        // A stored "IsTutorial" of "true" clears every PlayerPrefs key before loading, so the
        // loads below see no save.
        if (PlayerPrefs.GetString("IsTutorial") == "true")
        {
            PlayerPrefs.DeleteAll();
        }

        // Instance is set after the wipe and before the loads.
        Instance = this;

        // The count is only used when no saved car data exists.
        CarData.Load(GameDefine.MaxParkingSlots);
        QuickBuyDatas.Load(CarsInfor.Cars.Count);
        DailyQuestDatas.Load(DailyQuestInfors.Rows.Count);
        BackgroundDatas.Load(BackgroundInfors.Rows.Count);
        MissionDatas.Load(MissionInfors.Rows.Count);

        // Must run after CarData and MissionDatas load, because it reads slot counts and mission
        // entries.
        UpdateForOldData();
    }

    /// <summary>
    /// level is used directly as an index into Cars, so it is 0-based.
    /// </summary>
    public bool IsCarFly(int level)
    {
        return CarsInfor.Cars[level].IsFly;
    }

    public CarInfor GetCarInforByLevel(int level)
    {
        return CarsInfor.Cars[level];
    }

    public static Action OnNumQuestAvabileChanged;

    /// <summary>
    /// Datas and Rows are indexed by the enum value. Counting stops once a quest is claimed.
    /// Example: target 5, count 4, +1 gives 5, which marks the quest complete and adds one
    /// available quest; a later +1 gives 6 with no second increment.
    /// </summary>
    public void CountDailyQuest(DailyQuestType type, int number = 1)
    {
        var curData = DailyQuestDatas.Datas[(int)type];
        if (curData.Claimed)
            return;
        curData.Count += number;
        if (!curData.IsCompeted && (curData.Count >= DailyQuestInfors.Rows[(int)type].Target))
        {
            curData.IsCompeted = true;
            DailyQuestDatas.NumQuestAvabile++;
        }
        DailyQuestDatas.Save();
    }

    public void CountMissionQuest(MissionType type, int number, int offset = 0)
    {
        // The mission index is the enum value plus offset.
        int index = (int)type + offset;
        if (MissionDatas.Datas[index].Claimed)
            return;
        MissionDatas.Datas[index].Count += number;
        CheckMissionComplete(index);

        MissionDatas.Save();
    }

    /// <summary>
    /// Replays unlock missions for slots already owned beyond the starting counts. With
    /// NumRunSlotAvaible 5 and start 2, driver missions 0, 1 and 2 each get +1. This runs on every
    /// Awake, so only a mission that has not counted its slot yet is counted.
    /// </summary>
    private void UpdateForOldData()
    {
        int numAv = CarData.NumRunSlotAvaible;
        for(int i = GameDefine.NumberRunningSlotStart;i< numAv; ++i)
        {
            if (MissionDatas.Datas[i - GameDefine.NumberRunningSlotStart].Count == 0)
                CountDriverSlotUnlockMission(i - GameDefine.NumberRunningSlotStart);
        }
        numAv = CarData.NumSlotAvaible;
        for (int i = GameDefine.NumberParkingSlotStart; i < numAv; ++i)
        {
            // Parking missions start at MissionType.UnlockLot1. Example: NumSlotAvaible 6 with
            // start 4 checks the entries at UnlockLot1 and UnlockLot1 + 1.
            if (MissionDatas.Datas[i - GameDefine.NumberParkingSlotStart + (int)MissionType.UnlockLot1].Count == 0)
                CountParkingLotUnlockMission(i - GameDefine.NumberParkingSlotStart);
        }
    }

    /// <summary>
    /// Driver-slot missions sit in Datas from index 0 upward with no offset.
    /// </summary>
    public void CountDriverSlotUnlockMission(int index)
    {
        if (MissionDatas.Datas[index].Claimed)
            return;
        MissionDatas.Datas[index].Count += 1;
        CheckMissionComplete(index);
        MissionDatas.Save();
    }

    public void CountParkingLotUnlockMission(int index)
    {
        index += (int)MissionType.UnlockLot1;
        if (MissionDatas.Datas[index].Claimed)
            return;
        MissionDatas.Datas[index].Count += 1;
        CheckMissionComplete(index);
        MissionDatas.Save();
    }

    /// <summary>
    /// Completion triggers when Count reaches the row Value, and only once per mission. Saving is
    /// left to the callers.
    /// </summary>
    private void CheckMissionComplete(int index)
    {
        var curData = MissionDatas.Datas[index];
        if (!curData.IsComplete && (MissionInfors.Rows[index].Value <= curData.Count))
        {
            curData.IsComplete = true;
            MissionDatas.NumQuestAvabile++;
        }
    }

    /// <summary>
    /// Only the listed levels count; any other level is ignored. Each call's mission index is the
    /// BuyLv enum value plus 12.
    /// </summary>
    public void CountBuyLv(int level)
    {
        int buycarMissionType = 12;
        if (level == (int)MissionSlotLevel.Lv4)
        {
            CountMissionQuest(MissionType.BuyLv4, 1, buycarMissionType);
        } else if (level == (int)MissionSlotLevel.Lv7)
        {
            CountMissionQuest(MissionType.BuyLv7, 1, buycarMissionType);
        }
        else if (level == (int)MissionSlotLevel.Lv11)
        {
            CountMissionQuest(MissionType.BuyLv11, 1, buycarMissionType);
        }
        else if (level == (int)MissionSlotLevel.Lv15)
        {
            CountMissionQuest(MissionType.BuyLv15, 1, buycarMissionType);
        }
        else if (level == (int)MissionSlotLevel.Lv19)
        {
            CountMissionQuest(MissionType.BuyLv19, 1, buycarMissionType);
        }
        else if (level == (int)MissionSlotLevel.Lv23)
        {
            CountMissionQuest(MissionType.BuyLv23, 1, buycarMissionType);
        }
        else if (level == (int)MissionSlotLevel.Lv27)
        {
            CountMissionQuest(MissionType.BuyLv27, 1, buycarMissionType);
        }
        else if (level == (int)MissionSlotLevel.Lv30)
        {
            CountMissionQuest(MissionType.BuyLv30, 1, buycarMissionType);
        }
        else if (level == (int)MissionSlotLevel.Lv34)
        {
            CountMissionQuest(MissionType.BuyLv34, 1, buycarMissionType);
        }
        else if (level == (int)MissionSlotLevel.Lv38)
        {
            CountMissionQuest(MissionType.BuyLv38, 1, buycarMissionType);
        }
    }

    /// <summary>
    /// Checks cars 0 through MaxLevelCar minus 5, but never fewer than 0 through 2. Each price is
    /// GoldPrice times PriceGrowth raised to the purchase count, rounded. Example: MaxLevelCar 10
    /// checks cars 0 to 5, and GoldPrice 100 with growth 1.1 bought twice costs 121.
    /// </summary>
    public double GetMaxPriceOfCar()
    {
        double maxPrice = 0;
        double cur;
        var cars = CarsInfor.Cars;
        var quickBuys = QuickBuyDatas.Datas;

        int maxIndex = GameController.Instance.MaxLevelCar - 5;
        if (maxIndex < 2)
        {
            maxIndex = 2;
        }
        for (int i = 0; i <= maxIndex; i ++)
        {
            var curCar = cars[i];
            cur = Math.Round(curCar.GoldPrice * Math.Pow(curCar.PriceGrowth, quickBuys[i].Count));
            if (cur > maxPrice)
            {
                maxPrice = cur;
            }
        }
        return maxPrice;
    }

    /// <summary>
    /// Uses the same formula as GetCoinPriceByLevel, but takes the rows directly instead of looking
    /// them up by level.
    /// </summary>
    public double GetCoinPriceByInforAndQuickBuyInfor(CarInfor infor, QuickBuyData quickbuyinfor)
    {
        return Math.Round(infor.GoldPrice * Math.Pow(infor.PriceGrowth, quickbuyinfor.Count));
    }

    public double GetCoinPriceByLevel(int level)
    {
        var infor = CarsInfor.Cars[level];
        return Math.Round(infor.GoldPrice * Math.Pow(infor.PriceGrowth, QuickBuyDatas.Datas[level].Count));
    }
}
