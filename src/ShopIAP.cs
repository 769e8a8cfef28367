/*
 * Opens the in-app purchase shop on a chosen tab and logs analytics for opening the shop and for
 * switching to tab 0 or tab 1.
 */
using UnityEngine;

public class ShopIAP : PageBase
{
    
    public TabController TapController;
    private void Awake()
    {
        TapController.OnTabIndexChanged += (i) =>
        {
            if (i == 0)
            {
                MyAnalytics.Instance.LogOpenGemTab();
            }
            else if (i == 1)
            {
                MyAnalytics.Instance.LogOpenSpecialDealTab();
            }
        };
    }

    public void OpenTab(int index)
    {
        Show();
        // The tab handler logs before the shop-open event, and only when the tab differs from the
        // one last selected.
        TapController.OpenTabByIndex(index);
        MyAnalytics.Instance.LogOpenIAPShop();
    }
}
