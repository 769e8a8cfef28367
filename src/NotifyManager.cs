/*
 * Sets the static Instance in Awake and routes every message through one shared NotifyItem. Each
 * method writes the text and then calls Show, which replays the item, so a new message replaces
 * any that is still on screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotifyManager : MonoBehaviour
{
    public static NotifyManager Instance;
    [SerializeField] NotifyItem _notifyItem;
    [SerializeField] Text _txtNotify;
    private void Awake()
    {
        Instance = this;
    }
    public void ShowFullSlotNotify()
    {
        _txtNotify.text = "No More Parking Lot!";
        Show();
    }
    public void ShowNotify(string content)
    {
        _txtNotify.text = content;
        Show();
    }
    public void ShowNotEnoughCoinNotify()
    {
        _txtNotify.text = "Not Enough Coins!";
        Show();
    }
    public void ShowNotEnoughGemNotify()
    {
        _txtNotify.text = "Not Enough Gems!";
        Show();
    }
    public void ShowNoSlotOnTheRoadNotify()
    {
        _txtNotify.text = "No More Driver Slot!";
        Show();
    }
    public void ShowAdsUnavaibleNotify()
    {
        _txtNotify.text = "No Ads. Please Try Later!";
        Show();
    }
    public void ShowShowNotAvailableYet()
    {
        _txtNotify.text = "Not Available Yet!";
        Show();
    }
    public void ShowBuyGemSuccessed(int gemValue)
    {
        // Puts the count into the message; for example, 50 gives "You bought 50 gem!".
        _txtNotify.text = string.Format("You bought {0} gem!", gemValue);
        Show();
    }
    public void Show()
    {
        _notifyItem.Show();
    }
}
