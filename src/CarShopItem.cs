/*
 * Shows one car in the shop and handles buying it with coins, gems or a rewarded ad. UpdateState
 * chooses which purchase button is visible from the car's Index relative to the highest level
 * reached. Each purchase path first needs a free parking slot, then pays, and ends in
 * OnBuyCarComplete. That method may offer a two-level bonus before BuyCar places the car in the
 * first empty slot, records quests and analytics, and plays a scale pulse.
 */
using System;
using DG.Tweening;
using FMod;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

// ReSharper disable once InconsistentNaming
public class CarShopItem : MonoBehaviour
{
    /// <summary>
    /// Payment kind passed to OnBuyCarComplete; only Coin can trigger the bonus offer.
    /// </summary>
    public enum ShopUnit
    {
        Gem,
        Coin,
        Free
    }
    
    public int Index;

    [SerializeField]
    private Text _txtName;
    [SerializeField]
    private Text _txtLevel;
    [SerializeField]
    private Text _txtGoldValue;
    [SerializeField]
    private Text _txtGemValue;
    [SerializeField]
    private Image _imgIcon;
    [SerializeField]
    private Image _imgIncomeProgress;
    
    [SerializeField]
    private Button _buttonCoin;
    [SerializeField]
    private Button _buttonGem;
    [SerializeField]
    private Button _buttonFree;
    [SerializeField]
    private Button _buttonUnlock;

    private CarInfor CarInfor;
    
    private void Start()
    {
        _buttonCoin.onClick.AddListener(ButtonCoinClick);
        _buttonGem.onClick.AddListener(ButtonGemClick);
        _buttonFree.onClick.AddListener(ButtonFreeClick);;
        _buttonUnlock.onClick.AddListener(ButtonUnlockClick);
    }

    /// <summary>
    /// Index must be set first, because the coin price and progress fill use it.
    /// </summary>
    public void Init(CarInfor car)
    {
        CarInfor = car;
        _txtName.text = car.Name.ToUpper();
        UpdateCoinPrice();
        _txtGemValue.text = car.GemPrice.ToString();
        _imgIcon.sprite = car.Sprite;
        GameHelper.SetSizeFollowWidth(_imgIcon,150);
        // Example: Index 4 with 20 cars in the game fills 5/20 = 0.25.
        _imgIncomeProgress.fillAmount = (Index + 1)/(float)GameController.Instance.TotalCarIngame;
        // Uses the sibling position minus one, so an item at sibling index 2 shows 1.
        _txtLevel.text = (transform.GetSiblingIndex() - 1).ToString();
    }

    /// <summary>
    /// Example with maxLevel 8: Index 7 and 8 show Unlock with a white icon (7 and 8 are below 9),
    /// and Index 9 or higher shows Unlock with the lock colour. Index 5 and 6 show Gem. Index 4
    /// shows Free when an ad is ready, otherwise Coin. Index 0 to 3 show Coin. Index 0 always shows
    /// Coin while maxLevel is 5 or less.
    /// </summary>
    public void UpdateState(int maxLevel)
    {

        if (Index == 0 && maxLevel <= 5)
        {
            SetBuyCoinState();
        }
        else if (Index >= maxLevel - 1)
        {
            SetLockState(Index < maxLevel + 1);
        }
        else if (Index >= maxLevel - 3)
        {
            // Near the top level, the first three cars (Index 0 to 2) still cost coins rather than
            // gems.
            if (Index <= 2)
            {
                SetBuyCoinState();
            }
            else
            {
                SetBuyGemState();
            }
        }
        else if (Index >= maxLevel - 4)
        {
            // The Free option is offered only from Index 3 upwards and only while a rewarded ad is
            // available.
            if (RewardedAds.IsAvailable && Index >= 3)
            {
                SetBuyFreeState();
            }
            else
            {
                SetBuyCoinState();
            }
        }
        else
        {
            SetBuyCoinState();
        }

    }
    
    private void ButtonUnlockClick()
    {
        Debug.Log("ButtonUnlockClick");
    }

    /// <summary>
    /// The slot check runs before the ad. The car is granted in the ad's completion callback with
    /// isIncrease false, so the coin price counter is unchanged.
    /// </summary>
    private void ButtonFreeClick()
    {
        if (!IsHasEmpty()) return;
        if (RewardedAds.IsAvailable)
        {
            GameController.IsShowAds = true;
            RewardedAds.ShowQuick(() =>
            {
                OnBuyCarComplete(ShopUnit.Free, false);
            });
        }
    }

    /// <summary>
    /// A gem purchase also leaves the coin price counter unchanged and adds 10 combo points.
    /// </summary>
    private void ButtonGemClick()
    {
        if (!IsHasEmpty()) return;
        if (GameController.Instance.CheckEnoughGem(CarInfor.GemPrice))
        {
            GameController.Instance.TotalGem -= CarInfor.GemPrice;
            OnBuyCarComplete(ShopUnit.Gem,false);
            UiManager.Instance.ComboBar.AddPoints(10);
        }
    }

    /// <summary>
    /// The coin price is read before the slot check. The purchase raises the quick-buy count
    /// through OnBuyCarComplete's default isIncrease and informs ButtonQuickBuy of the bought
    /// index.
    /// </summary>
    private void ButtonCoinClick()
    {
        var priceByLevel = GameData.Instance.GetCoinPriceByLevel(Index);
        if (!IsHasEmpty()) return;
        if(GameController.Instance.CheckEnoughCoin(priceByLevel))
        {
            GameController.Instance.TotalCoin -= priceByLevel;
            OnBuyCarComplete(ShopUnit.Coin);
            ButtonQuickBuy.OnShopCarBuy(Index);
            UiManager.Instance.ComboBar.AddPoints(10);
        }
    }

    public void SetBuyCoinState()
    {
        _imgIcon.color = Color.white;
        ShowButton(_buttonCoin);
    }

    public void SetBuyGemState()
    {
        _imgIcon.color = Color.white;
        ShowButton(_buttonGem);
    }
    
    public void SetBuyFreeState()
    {
        _imgIcon.color = Color.white;
        ShowButton(_buttonFree);
    }

    /// <summary>
    /// check is true for cars just at or above the top level reached (Index below maxLevel + 1), so
    /// their icon stays white; further cars get the lock colour.
    /// </summary>
    public void SetLockState(bool check)
    {
        if (check)
        {
            _imgIcon.color = Color.white;
        }
        else
        {
            _imgIcon.color = GameDefine.ColorCarLock;
        }

        ShowButton(_buttonUnlock);
    }

    /// <summary>
    /// Exactly the matching button is shown and the other three are hidden.
    /// </summary>
    public void ShowButton(Button btn)
    {
        _buttonCoin.gameObject.SetActive(_buttonCoin == btn);
        _buttonGem.gameObject.SetActive(_buttonGem == btn);
        _buttonFree.gameObject.SetActive(_buttonFree == btn);
        _buttonUnlock.gameObject.SetActive(_buttonUnlock == btn);
    }

    /// <summary>
    /// The bonus is offered only when all of these hold: the car is at least 6 levels below the
    /// best car, an ad is ready, the player cannot afford another of this car, and a 50% roll
    /// passes. Random.Range(0,100) returns 0 to 99, so values below 50 give even odds.
    /// </summary>
    bool CheckCanShowBonusCarLevel()
    {
        if(GameController.Instance.MaxLevelCar - Index >= 6 && RewardedAds.IsAvailable && GameController.Instance.TotalCoin < GameData.Instance.GetCoinPriceByLevel(Index) && Random.Range(0,100)<50)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// When the bonus popup is shown, the car is granted by one of its two callbacks: Index+2 for
    /// the first and Index for the second. Otherwise it is granted at once.
    /// </summary>
    public void OnBuyCarComplete(ShopUnit unit, bool isIncrease = true)
    {
        if (unit == ShopUnit.Coin && CheckCanShowBonusCarLevel() )
        {
            UiManager.Instance.OptionUp2Level.ShowPopup(Index, () =>
            {
                BuyCar(Index+2, isIncrease);
            }, () =>
            {
                BuyCar(Index, isIncrease);
            });
        }
        else
        {
            BuyCar(Index, isIncrease);
        }
    }

    /// <summary>
    /// Takes element 0 of the empty slot list, which relies on the earlier IsHasEmpty check. The
    /// quick-buy entry is always the one at this item's Index, even when a bonus level is placed,
    /// while the level count records level+1. DOKill and the scale reset stop an earlier pulse from
    /// stacking. The 1.3 scale over 0.1 s with two yoyo loops ends back at scale 1.
    /// </summary>
    void BuyCar(int level, bool isIncrease)
    {
        var emptySlots = GameController.Instance.GetListEmptySlots();
        var slot = emptySlots[0];
        slot.AddNewCar(level);
        slot.SetHasBox(false,true);
        GameController.Instance.NumSlotHasCar++;
        GameData.Instance.CountDailyQuest(DailyQuestType.Buy_5_Vehicles, 1);
        var quick = GameData.Instance.QuickBuyDatas.Datas[Index];
        if (isIncrease)
        {
            quick.Count++;
            GameData.Instance.QuickBuyDatas.Save();
            UpdateCoinPrice();
            ButtonQuickBuy.OnPriceChange?.Invoke();
        }
        
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.Buy);
        GameData.Instance.CountBuyLv(level+1);
        MyAnalytics.Instance.LogBuyCarOnShop();
        _imgIcon.transform.DOKill(false);
        _imgIcon.transform.localScale = Vector3.one;
        _imgIcon.transform.DOScale(1.3f, 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    private double GetCoinValue()
    {
        return 1;
    }

    /// <summary>
    /// Formats the level's current coin price as a big-number string.
    /// </summary>
    public void UpdateCoinPrice()
    {
        _txtGoldValue.text = GameData.Instance.GetCoinPriceByLevel(Index).ToBigNumberString();
    }

    /// <summary>
    /// If there is no empty slot, it shows the full-slot notice and returns false, which stops the
    /// purchase.
    /// </summary>
    private bool IsHasEmpty()
    {
        if (GameController.Instance.GetListEmptySlots().Count > 0)
        {
            return true;
        }
        else
        {
            NotifyManager.Instance.ShowFullSlotNotify();
        }
        return false;
    }
}
