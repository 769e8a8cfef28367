/*
 * Debug panel that starts hidden and opens only when ActiveDebug.IsDebug is positive. Its handlers
 * change coins or gems, wipe all PlayerPrefs, reset quick-buy prices, double coins, clear the x2
 * countdown and toggle the top, center and bottom bars.
 */
using UnityEngine;

public class DebugPage : MonoBehaviour
{
    public GameObject Group;
    public GameObject ButtonShowDebug;
    [Space(10)] public GameObject Topbar;
    [Space(10)] public GameObject CenterBar;
    [Space(10)] public GameObject Bottombar;


    // Use this for initialization
    void Start ()
    {
        Group.SetActive(false);
    }

    public void ButtonShowDebugClick()
    {
        if (ActiveDebug.IsDebug > 0)
        {
            Group.SetActive(true);
            ButtonShowDebug.SetActive(false);
        }
    }

    public void AddCoin(int number)
    {
        GameController.Instance.TotalCoin = GameController.Instance.TotalCoin + number;
    }
    public void AddGem(int number)
    {
        GameController.Instance.TotalGem = GameController.Instance.TotalGem + number;
    }
    public void ResetData()
    {
        // Removes every saved key, including the quick-buy level and the shop-notify flag, then
        // quits so no running object keeps using the old values; Quit does nothing in the editor.
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }

    public void ResetQuickBuyData()
    {
        GameData.Instance.QuickBuyDatas.ResetData();
        // Lets a live ButtonQuickBuy reprice at once; the null-conditional avoids an exception
        // when no button is subscribed.
        ButtonQuickBuy.OnPriceChange?.Invoke();
    }

    public void ButtonX2CoinClick()
    {
        // Adds the total to itself, doubling it.
        GameController.Instance.TotalCoin += GameController.Instance.TotalCoin;
    }

    public void ButtonResetX2Speed()
    {
        GameController.Instance.X2TimeCountDown = 0;
    }

    public void ButtonResetDaily()
    {
    }
    public void ShowHideTopCenterBottom()
    {
        // The center bar's state decides which way to toggle, and the top bar moves between two
        // fixed anchored heights to match.
        if (CenterBar.activeInHierarchy)
        {
            Topbar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 80);
            CenterBar.SetActive(false);
            Bottombar.SetActive(false);
        }
        else
        {
            Topbar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -53);
            CenterBar.SetActive(true);
            Bottombar.SetActive(true);
        }
    }

}
