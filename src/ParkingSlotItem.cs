/*
 * Sells extra parking slots for coins and shows how many slots are open out of the maximum. The
 * display is rebuilt in Start and on every later enable. Buying unlocks the next menu slot,
 * deducts the price, and then redraws the display. Once the maximum is reached, the buy button is
 * swapped for a max marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParkingSlotItem : SlotItemBase
{
    [SerializeField]
    private Text _txtNumber;
    [SerializeField]
    private Image _imgProgress;
    private bool isInit;
    
    /// <summary>
    /// isInit stops this first OnEnable, which runs before Start, from redrawing before Start does.
    /// </summary>
    private void OnEnable()
    {
        if (isInit)
        {
            Init();
        }
    }

    void Start () {
        Init();
        isInit = true;
    }
    
    /// <summary>
    /// The child objects are found by the names "BtnBuy" and "BtnMax", so renaming them in the
    /// hierarchy breaks this. At the maximum, no price is written.
    /// </summary>
    private void Init()
    {
        if (GameData.Instance.CarData.NumSlotAvaible >= GameDefine.MaxParkingSlots)
        {
            gameObject.transform.Find("BtnBuy").gameObject.SetActive(false);
            gameObject.transform.Find("BtnMax").gameObject.SetActive(true);
            UpdateProgress();
            return;
        }
        UpdateProgress();
        UpdatePrice(GetPrice());
    }

    /// <summary>
    /// The price is read before the unlock. The slot unlocked is the menu slot at index
    /// NumSlotAvaible, and the count is read again afterwards to decide between the max marker and
    /// the next price.
    /// </summary>
    public void OnButtonBuyClick()
    {
        var price  = GetPrice();
        if(GameController.Instance.CheckEnoughCoin(price))
        {
            SoundExt.PlaySound(SoundController.Instance.UnlockCarNumber);
            GameController.Instance._menuSlotItems[GameData.Instance.CarData.NumSlotAvaible].UnlockSlot();
            GameController.Instance.TotalCoin -= price;
            GameController.Instance.CheckUFOBonuse();

            if (GameData.Instance.CarData.NumSlotAvaible >= GameDefine.MaxParkingSlots)
            {
                gameObject.transform.Find("BtnBuy").gameObject.SetActive(false);
                gameObject.transform.Find("BtnMax").gameObject.SetActive(true);
                UpdateProgress();
                return;
            }

            UpdateProgress();
            UpdatePrice(GetPrice());
        }
    }

    /// <summary>
    /// Example: 6 open slots with a maximum of 12 fill 0.5 and show "6/12".
    /// </summary>
    private void UpdateProgress()
    {
        _imgProgress.fillAmount = GameData.Instance.CarData.NumSlotAvaible / (float)GameDefine.MaxParkingSlots;
        _txtNumber.text = GameData.Instance.CarData.NumSlotAvaible + "/" + GameDefine.MaxParkingSlots;
    }

    /// <summary>
    /// The price row is chosen by the current slot count, so row n is the price of going from n to
    /// n+1 slots.
    /// </summary>
    public static double GetPrice()
    {
        return GameData.Instance.ParkingSlot.Rows[GameData.Instance.CarData.NumSlotAvaible].Price;
    }
}
