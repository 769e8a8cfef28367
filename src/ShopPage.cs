/*
 * Shop page that logs each time it is shown and which of its three tabs is opened. Closing it
 * waits for an interstitial call first.
 */
using UnityEngine;

public class ShopPage : PageBase
{
    public TabController TabController;


    private void Awake()
    {
        TabController.OnTabIndexChanged += OnTabIndexChanged;
    }

    /// <summary>
    /// Indexes above 2 are not logged.
    /// </summary>
    private void OnTabIndexChanged(int index)
    {
        if (index == 0)
        {
            MyAnalytics.Instance.LogOpenCarTab();
        }
        else if (index == 1)
        {
            MyAnalytics.Instance.LogOpenBoostTab();
        }
        else if (index == 2)
        {
            MyAnalytics.Instance.LogOpenBackgroundTab();
        }
        
    }

    public override void Hide()
    {
        // The page hides and the bonus timer resets only inside the callback, once the ad call
        // returns.
        FMod.InterstitialAds.ShowQuick(() =>
        {
            base.Hide();
            GameController.Instance.ResetLastTimeBonus();
        });
    }

    public override void Show()
    {
        base.Show();
        MyAnalytics.Instance.LogOpenShop();
    }

    public void OpenTap(int index)
    {
        Show();
        TabController.OpenTabByIndex(index);
    }
}
