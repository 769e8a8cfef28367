/// <summary>
/// The value is the daily quest's row in the daily quest data.
/// </summary>
public enum DailyQuestType
{
    Merge_5_time,
    Buy_5_Vehicles,
    Open_5_souvenir_boxes,
    Watch_ad_once,
    X2Speed,
}

/// <summary>
/// Car levels that have a bought-level mission; GameData.CountBuyLv compares a level with them.
/// </summary>
public enum MissionSlotLevel
{
    Lv4 = 4,
    Lv7 = 7,
    Lv11 = 11,
    Lv15 = 15,
    Lv19 = 19,
    Lv23 = 23,
    Lv27 = 27,
    Lv30 = 30,
    Lv34 = 34,
    Lv38 = 38,
}

/// <summary>
/// Mission rows: driver slot missions are rows 0-5, parking lot missions start at UnlockLot1 (8
/// rows), and each BuyLvN is counted in row BuyLvN + 12, so rows 14-23.
/// </summary>
public enum MissionType
{
    UnlockLot1 = 6,
    BuyLv4 = 2,
    BuyLv7,
    BuyLv11,
    BuyLv15,
    BuyLv19,
    BuyLv23,
    BuyLv27,
    BuyLv30,
    BuyLv34,
    BuyLv38,
}

public enum UfoState
{
    Waiting,
    Active,
    Exit,
}

/// <summary>
/// Names of purchases in analytics events.
/// </summary>
public enum IAPAnalyticsName
{
}
