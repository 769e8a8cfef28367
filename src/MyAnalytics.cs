/*
 * Singleton analytics reporter that forwards gameplay events to FMod.Analytics and survives scene
 * loads. On first run it stores the install time in PlayerPrefs as ticks, and milestone events
 * then carry the seconds since install. Awake loads that time and starts a coroutine that reports
 * playtime every two real-time minutes. LateUpdate reports the loading time once and counts the
 * first few touches. The other public methods log fixed or id-suffixed event names. The two IAP
 * methods also send a first-occurrence event, guarded by a saved flag.
 */
using System;
using System.Collections;
using UnityEngine;

public class MyAnalytics : MonoBehaviour
{
	public static MyAnalytics Instance { get; private set; }

	/// <summary>
	/// Loads lazily, so static callers get the install time even before Awake. A missing record is
	/// replaced by the current time and saved.
	/// </summary>
	public static DateTime InstalledTime {
        get
        {
			if (!loadedInstalledTime)
            {
				LoadInstalledTime();
            }
			return installedTime;
        }
    }

	/// <summary>
	/// Based on local wall-clock time, so changing the device clock shifts the result; callers send
	/// its TotalSeconds as a float.
	/// </summary>
	public static TimeSpan RealTimeSinceInstalled => DateTime.Now - InstalledTime;

	/// <summary>
	/// PlayerPrefs key whose value is the install time as DateTime ticks, written as a decimal
	/// string.
	/// </summary>
	private const string InstalledTimeKey = "InstalledTime";
    /// <summary>
    /// Keys of 0/1 flags, also reused as the event names of the matching first-occurrence events.
    /// </summary>
    private const string FirstIAPInitiationKey = "FirstIAPInit";
    private const string FirstIAPSuccessKey = "FirstIAPSuccess";


    /// <summary>
    /// Playtime is reported in 2-minute steps, and the bucketed event names stop growing past 60
    /// minutes.
    /// </summary>
    private const int MinutesInGameStep = 2;
	private const int MinutesInGameMax = 60;

    /// <summary>
    /// Only the first five touch-begins are reported, as Touch_1 through Touch_5.
    /// </summary>
    private const int MaxTouches = 5;

    /// <summary>
    /// Not saved, so the count starts again from zero at each app launch.
    /// </summary>
    private int touchesCount;

    private static DateTime installedTime;

    /// <summary>
    /// Becomes true once installedTime holds a value, whether it was loaded or newly saved.
    /// </summary>
    private static bool loadedInstalledTime = false;

    private bool loggedLoadingTime;

	/// <summary>
	/// Static running total of the minutes reported during this launch.
	/// </summary>
	private static int minutesInGame;

    public void Awake()
    {
        // A later instance destroys its own object and returns, so the coroutine is started only
        // by the first instance.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

        LoadInstalledTime();
        StartCoroutine(LogInGameTimeAsync());

        DontDestroyOnLoad(gameObject);
    }

    public void LateUpdate()
    {
        // The first LateUpdate reports seconds since startup as the loading time, once per
        // instance.
        if (!loggedLoadingTime)
        {
            FMod.Analytics.LogEvent("LoadingTime", Time.realtimeSinceStartup);
            loggedLoadingTime = true;
        }

        LogTouches();
    }

    private void LogTouches()
    {
        // Equality is enough here because the count rises by at most one per call.
        if (touchesCount == MaxTouches)
        {
            return;
        }

        // Counts at most one began touch per frame, even when several fingers land together.
        foreach (var touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                touchesCount++;
                FMod.Analytics.LogEvent("Touch_" + touchesCount, 1);
                break;
            }
        }
    }

	private IEnumerator LogInGameTimeAsync()
    {
        // Loops until the object's coroutines stop; the real-time wait means the time scale does
        // not slow it.
        while (true)
        {
			yield return new WaitForSecondsRealtime(MinutesInGameStep * 60);
			LogInGameTime();
        }
    }

	/// <summary>
	/// Each call adds 2 minutes, logs MinutesInGame with 2 and logs a bucket event. The 1st call
	/// logs MinutesInGame_2, the 30th logs MinutesInGame_60, and every later call logs
	/// MinutesInGame_60_Plus.
	/// </summary>
	private static void LogInGameTime()
    {
        minutesInGame += MinutesInGameStep;
        FMod.Analytics.LogEvent("MinutesInGame", MinutesInGameStep);

		if (minutesInGame <= MinutesInGameMax)
        {
			FMod.Analytics.LogEvent("MinutesInGame_" + minutesInGame, MinutesInGameStep);
		} else
        {
            FMod.Analytics.LogEvent("MinutesInGame_" + MinutesInGameMax + "_Plus", MinutesInGameStep);
        }
    }

    private static void LoadInstalledTime()
    {
        // A missing key defaults to "0", which leads to the save path. A stored string that is not
        // a number makes long.Parse throw.
        var ticksString = PlayerPrefs.GetString(InstalledTimeKey, "0");
        var ticks = long.Parse(ticksString);

        if (ticks == 0)
        {
            SaveInstalledTime();
            return;
        }

        installedTime = new DateTime(ticks);
        loadedInstalledTime = true;
    }

    private static void SaveInstalledTime()
    {
        installedTime = DateTime.Now;
        PlayerPrefs.SetString(InstalledTimeKey, DateTime.Now.Ticks.ToString());
        loadedInstalledTime = true;
    }

    /// <summary>
    /// The simple log methods send 1 per occurrence, while the milestone ones send seconds since
    /// install.
    /// </summary>
    public void LogMerge()
    {
        FMod.Analytics.LogEvent("Merge", 1);
    }

    public void LogNewCar(int carLevel)
    {
        // The car level becomes part of the name: level 5 logs NewCar_5 with the seconds since
        // install.
        FMod.Analytics.LogEvent("NewCar_" + carLevel, (float) RealTimeSinceInstalled.TotalSeconds);
    }

    public void LogActivateX2()
    {
        FMod.Analytics.LogEvent("ActivateX2", 1);
    }

    public void LogQuickBuy()
    {
        FMod.Analytics.LogEvent("QuickBuy", 1);
    }

    public void LogOpenShop()
    {
        FMod.Analytics.LogEvent("OpenShop", 1);
    }

    public void LogBuyCarOnShop()
    {
        FMod.Analytics.LogEvent("BuyCarOnShop", 1);
    }

    public void LogRatePopupAppear()
    {
        FMod.Analytics.LogEvent("RatePopupAppear", 1);
    }

    public void LogRatePopupSelectedEnjoyed()
    {
        FMod.Analytics.LogEvent("RatePopupSelectedEnjoyed", 1);
    }

    public void LogRatePopupAgreedToRate()
    {
        FMod.Analytics.LogEvent("RatePopupAgreedToRate", 1);
    }

    public void LogRatePopupAgreedToFeedback()
    {
        FMod.Analytics.LogEvent("RatePopupAgreedToFeedback", 1);
    }

    public void LogBuyFirstParkingSlot()
    {
        FMod.Analytics.LogEvent("BuyFirstParkingSlot", (float) RealTimeSinceInstalled.TotalSeconds);
    }

    public void LogBuyFirstRunningSlot()
    {
        FMod.Analytics.LogEvent("BuyFirstRunningSlot", (float)RealTimeSinceInstalled.TotalSeconds);
    }

    public void LogFinishDailyQuest(int completedCount, int questId)
    {
        // Sends two events, one keyed by completed count and one by quest id; for example, (3, 12)
        // logs FinishDailyQuest_3 and FinishDailyQuestId_12.
        FMod.Analytics.LogEvent("FinishDailyQuest_" + completedCount, 1);
        FMod.Analytics.LogEvent("FinishDailyQuestId_" + questId, 1);
    }

    public void LogClaimDailyQuest()
    {
        FMod.Analytics.LogEvent("DailyQuestReward", 1);
    }

    public void LogIAPInitiated(IAPAnalyticsName iapAnalyticsName)
    {
        // Concatenation turns the enum value into its name within the event string.
        FMod.Analytics.LogEvent("IAP_Init_" + iapAnalyticsName, 1);

        // The flag is set after the event, so the first-initiation event, with seconds since
        // install, is sent once per install.
        if (PlayerPrefs.GetInt(FirstIAPInitiationKey, 0) == 0)
        {
            FMod.Analytics.LogEvent(FirstIAPInitiationKey, (float)RealTimeSinceInstalled.TotalSeconds);
            PlayerPrefs.SetInt(FirstIAPInitiationKey, 1);
        }
    }

    public void LogIAPSucceeded(IAPAnalyticsName iapAnalyticsName)
    {
        FMod.Analytics.LogEvent("IAP_Success_" + iapAnalyticsName, 1);

        // Same one-time pattern as initiation, using its own flag and event name.
        if (PlayerPrefs.GetInt(FirstIAPSuccessKey, 0) == 0)
        {
            FMod.Analytics.LogEvent(FirstIAPSuccessKey, (float)RealTimeSinceInstalled.TotalSeconds);
            PlayerPrefs.SetInt(FirstIAPSuccessKey, 1);
        }
    }

    public void LogPlayerLevel(int currentLevel)
    {
        FMod.Analytics.LogEvent("playerLevel_" + currentLevel, (float) RealTimeSinceInstalled.TotalSeconds);
    }

    public void LogTutorialSetCarToRoad()
    {
        FMod.Analytics.LogEvent("Tutorial_SetCarToRoad", (float)RealTimeSinceInstalled.TotalSeconds);
    }

    public void LogTutorialActivateX2()
    {
        FMod.Analytics.LogEvent("Tutorial_X2", (float) RealTimeSinceInstalled.TotalSeconds);
    }

    public void LogTutorialFinished()
    {
        FMod.Analytics.LogEvent("FinishTutorialIn", (float) RealTimeSinceInstalled.TotalSeconds);
        // Also reports tutorial completion through a separate FMod call, passing true.
        FMod.Analytics.LogSE_CompleteTutorial(true);
    }

    public void LogActivateCheat()
    {
        FMod.Analytics.LogEvent("ActivateCheat", (float) RealTimeSinceInstalled.TotalSeconds);
    }

    public void LogShowOfflineEarning()
    {
        FMod.Analytics.LogEvent("ShowOfflineEarning", 1);
    }

    public void LogBoostOfflineEarning()
    {
        FMod.Analytics.LogEvent("BoostOfflineEarning", 1);
    }

    public void LogUseBackground(int backgroundId)
    {
        FMod.Analytics.LogEvent("UseBackground_" + backgroundId, 1);
    }

    public void LogDeleteCar()
    {
        FMod.Analytics.LogEvent("DeleteCar", 1);
    }

    public void LogOpenBackgroundTab()
    {
        FMod.Analytics.LogEvent("OpenBackgroundTab", 1);
    }

    public void LogOpenDailyTab()
    {
        FMod.Analytics.LogEvent("OpenDailyTab", 1);
    }

    public void LogOpenMissionTab()
    {
        FMod.Analytics.LogEvent("OpenMissionTab", 1);
    }

    public void LogOpenAchievementTab()
    {
        FMod.Analytics.LogEvent("OpenAchievementTab", 1);
    }

    public void LogOpenCarTab()
    {
        FMod.Analytics.LogEvent("OpenCarTab", 1);
    }

    public void LogOpenBoostTab()
    {
        FMod.Analytics.LogEvent("OpenBoostTab", 1);
    }

    public void LogClaimMission(int missionId)
    {
        FMod.Analytics.LogEvent("ClaimMission_" + missionId, 1);
    }

    public void LogOpenIAPShop()
    {
        FMod.Analytics.LogEvent("OpenIAPShop", 1);
    }

    public void LogOpenGemTab()
    {
        FMod.Analytics.LogEvent("OpenGemTab", 1);
    }

    public void LogOpenSpecialDealTab()
    {
        FMod.Analytics.LogEvent("OpenSpecialDealTab", 1);
    }

    public void LogShowUfo()
    {
        FMod.Analytics.LogEvent("ShowUFO", 1);
    }

    public void LogShowUfoPopup()
    {
        FMod.Analytics.LogEvent("ShowUFOPopup", 1);
    }

    public void LogGotUfoReward()
    {
        FMod.Analytics.LogEvent("GotUFOReward", 1);
    }

    public void LogCarGotX2()
    {
        FMod.Analytics.LogEvent("CarGotX2", 1);
    }

    public void LogWatchedAdsForGems()
    {
        FMod.Analytics.LogEvent("WatchedAdsForGems", 1);
    }
}
