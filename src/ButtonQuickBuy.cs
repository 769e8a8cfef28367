/*
 * Places a car of the current quick-buy level into the first empty slot in exchange for coins. The
 * price is round(GoldPrice * PriceGrowth^Count), where Count is that level's saved purchase count,
 * so each purchase raises the next price. The level is static: Awake reads it from PlayerPrefs,
 * Start may raise it, and OnShopCarBuy changes it. OnPriceChange refreshes the icon, the label and
 * the cached price. Start subscribes to both static events and OnDestroy removes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonQuickBuy : MonoBehaviour
{
    [SerializeField] private Image _imgIcon;
    [SerializeField] private Text _txtPrice;
    /// <summary>
    /// Shared by every instance and used as the index into QuickBuyDatas.Datas, so it must stay
    /// within that list's range.
    /// </summary>
    public static int currentLevel;
    /// <summary>
    /// Cached price read by CheckEnoughCoin and subtracted on purchase; it must be recomputed
    /// whenever the level or purchase count changes.
    /// </summary>
    private double curPrice;

    public static int currentLevelSave
    {
        // GetInt returns 0 for a missing key, so a first run starts at level 0.
        get => PlayerPrefs.GetInt("clv");
        set => PlayerPrefs.SetInt("clv", value);
    }


    public static Action OnPriceChange;
    public static Action OnLevelChange;
    public static Action<int> OnShopCarBuy;

    private void Awake()
    {
        // Awake runs before Start, so the saved level is loaded before UpdateLevelButtonQuickBuy
        // may raise it.
        currentLevel = currentLevelSave;
        
    }

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(QuickBuyCar);
        UpdateButtonQuickBuy();
        // Static events outlive this component, so OnDestroy removes both handlers again.
        OnPriceChange += OnPriceChangeUpdate;
        OnShopCarBuy += OnShopCarBuyUpdate;
    }

    private void OnDestroy()
    {
        OnPriceChange -= OnPriceChangeUpdate;
        OnShopCarBuy -= OnShopCarBuyUpdate;
    }

    /// <summary>
    /// UpdatePrice runs last; until it does, curPrice still holds the old level's price even though
    /// the label already shows the new one.
    /// </summary>
    void OnPriceChangeUpdate()
    {
        UpdateTxtPrice();
        UpdateSprite();
        UpdatePrice();
    }

    public void QuickBuyCar()
    {
        
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.ButtonPress);
        List<MenuSlotItem> listEmptySlots = GameController.Instance.GetListEmptySlots();
        if (listEmptySlots.Count > 0)
        {
            if (CheckEnoughCoin())
            {
                CarShopGroup.IsNeedUpdate = true;
                // Only the first empty slot is filled, one car per click.
                MenuSlotItem emptySlot = listEmptySlots[0];
                emptySlot.AddNewCar(currentLevel);
                GameData.Instance.CarData.Save();
                GameController.Instance.NumSlotHasCar++;
                // Coins are deducted before UpdateButtonQuickBuy2 raises curPrice, so the player
                // pays the price that was shown, not the next one.
                GameController.Instance.TotalCoin -= curPrice;
                UpdateButtonQuickBuy2();
                GameData.Instance.CountDailyQuest(DailyQuestType.Buy_5_Vehicles, 1);
                
                
                MyAnalytics.Instance.LogQuickBuy();
                if (GameController.OnFirstQuickBuyCompleted != null)
                {
                    GameController.OnFirstQuickBuyCompleted();
                }
                
                // Receives the level plus one rather than currentLevel itself.
                GameData.Instance.CountBuyLv(currentLevel + 1);
                
                
                UiManager.Instance.ComboBar.AddPoints(10);
                
            }
            else
            {
                NotifyManager.Instance.ShowNotEnoughCoinNotify();
            }
        }
        else
        {
            GameController.Instance.NotifyQuickBuy();
            NotifyManager.Instance.ShowFullSlotNotify();
        }
    }


    private void UpdateButtonQuickBuy()
    {
        UpdateLevelButtonQuickBuy();
        GameData gameData = GameData.Instance;
        CarInfor carInfor = gameData.GetCarInforByLevel(currentLevel);
        _imgIcon.sprite = carInfor.Sprite;
        GameHelper.SetSizeFollowWidth(_imgIcon, 70);
        QuickBuyData quickBuyData = gameData.QuickBuyDatas.Datas[currentLevel];
        // Example: GoldPrice 100, PriceGrowth 1.07, Count 3 gives 100 * 1.225043 = 122.5043, which
        // rounds to 123.
        curPrice = Math.Round(carInfor.GoldPrice * Math.Pow(carInfor.PriceGrowth, quickBuyData.Count));
        _txtPrice.text = BigNumberString.ToBigNumberString(curPrice);
    }

    private void UpdateButtonQuickBuy2()
    {
        GameData gameData = GameData.Instance;
        CarInfor carInfor = gameData.GetCarInforByLevel(currentLevel);
        QuickBuyData quickBuyData = gameData.QuickBuyDatas.Datas[currentLevel];
        // Count is raised before repricing so the label shows the next purchase's price;
        // continuing the example, Count 4 gives 131.08, which rounds to 131. The new count is then
        // saved.
        quickBuyData.Count++;
        curPrice = Math.Round(carInfor.GoldPrice * Math.Pow(carInfor.PriceGrowth, quickBuyData.Count));
        _txtPrice.text = BigNumberString.ToBigNumberString(curPrice);
        gameData.QuickBuyDatas.Save();
    }

    void UpdatePrice()
    {
        var gameData = GameData.Instance;
        CarInfor carInfor =gameData.GetCarInforByLevel(currentLevel);
        QuickBuyData quickBuyData = GameData.Instance.QuickBuyDatas.Datas[currentLevel];
        curPrice = Math.Round(carInfor.GoldPrice * Math.Pow(carInfor.PriceGrowth, quickBuyData.Count));
    }

    private bool CheckEnoughCoin()
    {
        // Having exactly the price is enough.
        return curPrice <= GameController.Instance.TotalCoin;
    }

    /// <summary>
    /// Shows the price from GetCoinPriceByLevel, not from curPrice; UpdatePrice brings curPrice to
    /// the same count.
    /// </summary>
    private void UpdateTxtPrice()
    {
        _txtPrice.text = BigNumberString.ToBigNumberString(GameData.Instance.GetCoinPriceByLevel(currentLevel));
    }

    private void UpdateSprite()
    {
        CarInfor infor = GameData.Instance.GetCarInforByLevel(currentLevel);
        _imgIcon.sprite = infor.Sprite;
        GameHelper.SetSizeFollowWidth(_imgIcon, 70);
    }

    public void UpdateLevelButtonQuickBuy()
    {
        // Example: MaxLevelCar 12 gives 7, and if the saved level is at most 7, currentLevel
        // becomes 7. The check uses the saved level, not currentLevel, and the raised value is not
        // written back to PlayerPrefs.
        int maxLevel = GameController.Instance.MaxLevelCar - 5;
        if (maxLevel >= currentLevelSave)
        {
            currentLevel = maxLevel;
            if (currentLevel < 0) currentLevel = 0;
        }
    }

    void OnShopCarBuyUpdate(int level)
    {
        // Choosing the level already in use does nothing; otherwise the new level is saved and the
        // icon, label and curPrice are refreshed.
        if (level != currentLevel)
        {
            currentLevel = level;
            currentLevelSave = level;
            OnPriceChangeUpdate();
        }
    }
}
