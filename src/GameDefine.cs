/*
 * Shared constants: animation state names, tint colors, PlayerPrefs key names for totals and slot
 * counts, and numeric limits and costs.
 */
using UnityEngine;

public class GameDefine 
{
    public const string AnimShow = "Show";
    public const string AnimHide = "Hide";

    public static Color SelectedColor1 = new Color(1, 1, 1, 0.6f);
    public static Color SelectedColor2 = new Color(1, 1, 1, 0.5f);
    public static Color DeselectColor1 = new Color(1, 1, 1, 1f);
    public static Color ColorCarLock = new Color(0, 0, 0, 0.2f);

    public const string TotalCoins = "TotalCoins";
    public const string TotalGems = "TotalGems";
    public const string PlayerExp = "PlayerExp";
    public const string PlayerExpProgress = "PlayerExProgress";
    public const string MaxLevelCar = "MaxLevelCar";
    public const string LastTimeQuit = "LastTimeQuit";

    public const string IsGiftClaim = "IsGiftClaim";

    /// <summary>
    /// These keys back CarsData.NumSlotAvaible and NumRunSlotAvaible.
    /// </summary>
    public const string NumSlotAvaible = "NumSlotAvaible";
    public const string NumRunSlotAvaible = "NumRunSlotAvaible";

    public const int GiftGemValue = 5;

    public const int Height = 90;

    /// <summary>
    /// MaxParkingSlots sizes the car list on the first run; it must be at least
    /// NumberParkingSlotStart, which Load indexes up to.
    /// </summary>
    public const int MaxParkingSlots = 12;
    public const int MaxRunningSlots = 8;

    public const int NumGemX3OfflineEarning = 3;
    public const int NumGemX2Speed = 3;
    public const int NumGemSkipClaimDaily = 1;
    public const int Max2SpeedTime = 900;
    public const int RateCarLevelRequerd = 11;

    /// <summary>
    /// Load raises the stored counts to these values, and UpdateForOldData counts only slots above
    /// them.
    /// </summary>
    public const int NumberRunningSlotStart = 2;
    public const int NumberParkingSlotStart = 4;
}
