/*
 * Shows how many running slots are owned against the cap and sells the next slot for coins. Init
 * and the buy handler take the same two branches. Below the cap they refresh the bar and the next
 * price. At the cap they swap the buy button for the max button. The slot count lives in GameData,
 * so each refresh reads it fresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class RunningSlotItem : SlotItemBase
{
    /// <summary>
    /// Stays false until Start has run. The first OnEnable, which Unity calls before Start,
    /// therefore does not repeat Init, while later re-enables refresh the view.
    /// </summary>
    private bool isInit = false;

    private void OnEnable()
    {
        if(isInit)
            Init();
    }

    private void Start()
    {
        Init();
        isInit = true;
    }

    private void Init()
    {
        if (GameData.Instance.CarData.NumRunSlotAvaible >= GameDefine.MaxRunningSlots)
        {
            gameObject.transform.Find("BtnBuy").gameObject.SetActive(false);
            gameObject.transform.Find("BtnMax").gameObject.SetActive(true);
            UpdateProgress();
        }
        else
        {
            UpdateProgress();
            UpdatePrice(GetPrice());
        }
    }
    [SerializeField] private Image _imgProgress;
    [SerializeField] private Text _txtNumber;
    private void UpdateProgress()
    {
        // The float cast keeps the division fractional: owning 3 of 5 slots gives a fill of 0.6
        // and the label "3/5".
        _imgProgress.fillAmount = GameData.Instance.CarData.NumRunSlotAvaible / (float)GameDefine.MaxRunningSlots;
        _txtNumber.text = GameData.Instance.CarData.NumRunSlotAvaible + "/" + GameDefine.MaxRunningSlots;
    }

    public void OnButtonBuyClick()
    {
        var price = GetPrice();
        if (GameController.Instance.CheckEnoughCoin(price))
        {
            SoundExt.PlaySound(SoundController.Instance.UnlockCarNumber);
            GameController.Instance.AddRunningSlot();

            GameController.Instance.TotalCoin -= price;
            // AddRunningSlot has already raised the count, so this checks whether this purchase
            // reached the cap, then clamps the count to the max.
            if (GameData.Instance.CarData.NumRunSlotAvaible >= GameDefine.MaxRunningSlots)
            {
                GameData.Instance.CarData.NumRunSlotAvaible = GameDefine.MaxRunningSlots;
                gameObject.transform.Find("BtnBuy").gameObject.SetActive(false);
                gameObject.transform.Find("BtnMax").gameObject.SetActive(true);
                UpdateProgress();
            }
            else
            {
                UpdateProgress();
                UpdatePrice(GetPrice());
            }
        }
    }

    public static double GetPrice()
    {
        // Rows is indexed by the current count, so with 2 slots owned the price comes from row 2,
        // the row for the next slot.
        return GameData.Instance.RunningSlot.Rows[GameData.Instance.CarData.NumRunSlotAvaible].Price;
    }
}
