/// <summary>
/// Quest page with achievement, mission and daily tabs. It hides the skip confirmation in Awake and
/// logs an analytics event when tab 0, 1 or 2 is selected; any other index logs nothing.
/// </summary>
public class GloryPage : PageBase
{
    [UnityEngine.Space]
    public DailyGroup DailyGroup;
    public UnityEngine.GameObject ConfirmSkip;
    public DailyQuestItem CurDailyQuestItem;
    public TabController TabController;

    void Awake()
    {
        ConfirmSkip.SetActive(false);
        // Subscribed in Awake, so tab changes are logged even before the page's first Start.
        TabController.OnTabIndexChanged += OnTabIndexChanged;
    }

    void OnTabIndexChanged(int index)
    {
        if (index == 0)
        {
            MyAnalytics.Instance.LogOpenAchievementTab();
        }
        else if (index == 1)
        {
            MyAnalytics.Instance.LogOpenMissionTab();
        }
        else if (index == 2)
        {
            MyAnalytics.Instance.LogOpenDailyTab();
        }
    }
}
