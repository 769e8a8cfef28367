/*
 * Confirmation popup for buying a running slot or a parking slot. ShowPopup picks the text and
 * price for the type, and ButtonBuy adds the slot and charges coins.
 */
using UnityEngine;
using UnityEngine.UI;
public enum QuickSlotBuyType
{
    Running = 0,
    Parking,
}
public class QuickSlotBuy : PageBase
{
    public string Text1 = "PURCHASE DRIVER SLOT?";
    public string Text2 = "PURCHASE PARKING LOT?";
    public Text TxtContent;
    public Text TxtPrice;
    public double Price;
    public QuickSlotBuyType Type;
    public void ShowPopup(QuickSlotBuyType type)
    {
        Type = type;
        if (type == QuickSlotBuyType.Running)
        {
            TxtContent.text = Text1;
            // The price is read once here and reused by ButtonBuy.
            Price = RunningSlotItem.GetPrice();
        }
        else
        {
            TxtContent.text = Text2;
            Price = ParkingSlotItem.GetPrice();
        }
        TxtPrice.text = BigNumberString.ToBigNumberString(Price);
        Show();
    }
    public void ButtonBuy()
    {
        if (GameController.Instance.CheckEnoughCoin(Price))
        {
            if (Type == QuickSlotBuyType.Parking)
            {
                // Unlocks the menu slot whose index equals the current NumSlotAvaible; for
                // example, a count of 4 unlocks the fifth slot.
                GameController.Instance._menuSlotItems[GameData.Instance.CarData.NumSlotAvaible].UnlockSlot();
            }
            else
            {
                GameController.Instance.AddRunningSlot();
            }
            // Coins are taken after the slot has been added.
            GameController.Instance.TotalCoin -= Price;
            SoundExt.PlaySound(SoundController.Instance.UnlockCarNumber);
            Hide();
        }
    }
}
