/*
 * Builds the daily quest list from the quest rows and keeps each row's button and progress in step
 * with the saved quest data. It also drives a big gift that opens once every quest is claimed.
 * Start creates one DailyQuestItem per row and tags it with its row index, which is also its index
 * into DailyQuestDatas.Datas, so both lists are read by position. DailyQuestItem.Claim calls
 * UpdateMergetTitle and then OnItemClaimed after each claim. The gift's claimed flag lives in
 * PlayerPrefs, so it survives restarts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DailyGroup : MonoBehaviour
{
    [SerializeField] GameObject _dailyItemPrefab;
    [SerializeField] Transform _dailyContainer;
    /// <summary>
    /// Null until InitItems runs, which is why OnEnable checks _isInited before refreshing rows.
    /// </summary>
    List<DailyQuestItem> _items;
    [SerializeField] List<GameObject> _itemsMerges;
    [SerializeField] GameObject _objBtnBigGift, _bigGiftContent;
    public Sprite GiftSprite;

    bool _isInited;
    /// <summary>
    /// Stored in PlayerPrefs as 0 before the gift is taken; ButtonClaimGiftClick sets it to 1 when
    /// the gift is confirmed.
    /// </summary>
    public int IsGiftClaim
    {
        get { return PlayerPrefs.GetInt("IsGiftClaim", 0); }
        set { PlayerPrefs.SetInt("IsGiftClaim", value); }
    }
    void OnEnable()
    {
        // Unity runs OnEnable before Start on the first enable, so _items is not built yet and
        // that refresh is left to InitItems; later enables refresh every row from the current
        // data.
        StartCoroutine(StopScroll());
        if (_isInited)
        {
            UpdateState();
        }
    }
    IEnumerator StopScroll()
    {
        // Waits until the frame has finished, then zeroes the inertia so the list does not keep
        // gliding after it reappears; the first child must carry a ScrollRect.
        yield return new WaitForEndOfFrame();
        ScrollRect scrollRect = transform.GetChild(0).GetComponent<ScrollRect>();
        scrollRect.velocity = Vector2.zero;
    }
    void Start()
    {
        InitItems();
        UpdateMergetTitle();
    }
    void InitItems()
    {
        _items = new List<DailyQuestItem>();
        var infors = GameData.Instance.DailyQuestInfors.Rows;
        // Clears rows already in the container before the rebuild.
        GameHelper.DestroyImmediateAllChildsFrom(_dailyContainer, 1);
        for (int i = 0, max = infors.Count; i < max; i++)
        {
            var item = Instantiate(_dailyItemPrefab, _dailyContainer);
            item.transform.localScale = Vector3.one;
            var missionItem = item.GetComponent<DailyQuestItem>();
            missionItem.Index = i;
            missionItem.Init(infors[i]);
            _items.Add(missionItem);
        }
        // The template is hidden only after the loop because Instantiate copies its active state,
        // so clones made from a hidden template would start hidden.
        _dailyItemPrefab.gameObject.SetActive(false);
        UpdateState();
        _isInited = true;
        // With every quest claimed, the gift is available if it was not taken and shows as checked
        // if it was; otherwise it stays locked. With no quest data, IsClaimFullItems compares 0
        // with 0 and treats the list as full.
        if (IsClaimFullItems())
        {
            if (IsGiftClaim == 0)
            {
                SetGiftAvaible();
            }
            else
            {
                SetGiftClaimed();
            }
        }
        else
        {
            SetGiftUnavaible();
        }
    }
    void UpdateState()
    {
        var datas = GameData.Instance.DailyQuestDatas.Datas;
        foreach (var item in _items)
        {
            // Each item reads the saved entry at its own Index.
            item.UpdateItemState(datas[item.Index]);
        }
    }
    public void ButtonCloseConfirm()
    {
        SoundExt.PlaySound(SoundController.Instance.ButtonPress);
        UiManager.Instance.GloryPage.ConfirmSkip.SetActive(false);
    }
    public void ButtonYesConfirm()
    {
        SoundExt.PlaySound(SoundController.Instance.ButtonPress);
        UiManager.Instance.GloryPage.ConfirmSkip.SetActive(false);
        UiManager.Instance.GloryPage.CurDailyQuestItem.Claim();
        // Skipping costs the SkipPrice the row shows.
        GameController.Instance.TotalGem -= UiManager.Instance.GloryPage.CurDailyQuestItem.Infor.SkipPrice;
    }
    public void UpdateMergetTitle()
    {
        // Lights the marker child of the first numClaimed merge objects and clears it on the rest
        // up to index 4. For example, 3 claimed lights objects 0 to 2 and clears 3 and 4. The list
        // must hold five objects, and numClaimed must not exceed five.
        int numClaimed = GameData.Instance.DailyQuestDatas.Datas.Count(s => s.Claimed);
        for (int i = 0; i < numClaimed; i++)
        {
            _itemsMerges[i].transform.GetChild(0).gameObject.SetActive(true);
        }
        for (int i = numClaimed; i < 5; i++)
        {
            _itemsMerges[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    public void ButtonClaimGiftClick()
    {
        SoundExt.PlaySound(SoundController.Instance.ButtonPress);
        // The reward is the highest car price, split over 8 coin effects that each add an eighth
        // when they arrive; for example, 800 adds 100 per effect.
        double price = GameData.Instance.GetMaxPriceOfCar();
        UiManager.Instance.ConfigurationPage.ShowConfigurationCoinAndGem(GiftSprite, BigNumberString.ToBigNumberString(price), () =>
        {
            IsGiftClaim = 1;
            SetGiftClaimed();
            GameController.Instance.TotalGem += GameDefine.GiftGemValue;
            double subPrice = price / 8;
            for (int i = 0; i < 8; i++)
            {
                EffectController.Instance.SpawnCoinEffect2(transform.position, () => { GameController.Instance.TotalCoin += subPrice; });
            }
            if (MyAnalytics.Instance != null) {
                MyAnalytics.Instance.LogClaimDailyQuest();
            }
            _objBtnBigGift.transform.localScale = Vector3.one * 0.673f;
        });
    }
    public void OnItemClaimed()
    {
        // Called by DailyQuestItem.Claim after every claim, so the gift opens when the last quest
        // is claimed.
        if (IsClaimFullItems())
        {
            SetGiftAvaible();
        }
    }
    bool IsClaimFullItems()
    {
        var datas = GameData.Instance.DailyQuestDatas.Datas;
        return datas.Count(s => s.Claimed) == datas.Count;
    }
    public void SetGiftAvaible()
    {
        _objBtnBigGift.GetComponent<Animator>().enabled = true;
        // Restarts the current state on layer 0 from its first frame, so the gift animation begins
        // fresh.
        _objBtnBigGift.GetComponent<Animator>().Play(0, 0, 0f);
        _objBtnBigGift.transform.Find("Checked").gameObject.SetActive(false);
        _objBtnBigGift.GetComponent<Button>().interactable = true;
        _bigGiftContent.gameObject.SetActive(true);
    }
    public void SetGiftUnavaible()
    {
        _objBtnBigGift.GetComponent<Animator>().enabled = false;
        _objBtnBigGift.transform.Find("Checked").gameObject.SetActive(false);
        _objBtnBigGift.GetComponent<Button>().interactable = false;
        _bigGiftContent.gameObject.SetActive(true);
    }
    public void SetGiftClaimed()
    {
        _objBtnBigGift.transform.Find("Checked").gameObject.SetActive(true);
        _objBtnBigGift.GetComponent<Button>().interactable = false;
        _objBtnBigGift.GetComponent<Animator>().enabled = false;
        _bigGiftContent.gameObject.SetActive(false);
    }
}
