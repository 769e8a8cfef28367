/*
 * One row of the daily quest list. It shows the quest text and skip price, switches between the
 * skip, claim and checked buttons from the saved data, and pays out coins when claimed. DailyGroup
 * sets Index, calls Init and then pushes data through UpdateItemState. A skip first passes through
 * a confirmation whose yes button calls Claim on the row stored as CurDailyQuestItem. Claiming
 * writes and saves the saved entry, then notifies DailyGroup so its merge markers and gift follow.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestItem : MonoBehaviour
{
    /// <summary>
    /// Position of this row's entry in DailyQuestDatas.Datas; DailyGroup sets it before calling
    /// Init.
    /// </summary>
    public int Index;
    [SerializeField] GameObject _objClaim;
    [SerializeField] GameObject _objSkip;
    [SerializeField] GameObject _objChecked;
    [SerializeField] Text _txtContent;
    [SerializeField] Text _txtGemPrice;
    [SerializeField] Image _imgProgress;
    public DailyQuestInfor Infor;
    string _content;

    void Start()
    {
        _objClaim.GetComponent<Button>().onClick.AddListener(OnButtonClaimClick);
        _objSkip.GetComponent<Button>().onClick.AddListener(OnButtonSkipClick);
    }
    public void Init(DailyQuestInfor infor)
    {
        Infor = infor;
        _content = infor.Content;
        _txtContent.text = infor.Content;
        _txtGemPrice.text = infor.SkipPrice.ToString();
    }
    void OnButtonSkipClick()
    {
        SoundExt.PlaySound(SoundController.Instance.ButtonPress);
        // The skip price is checked before asking for confirmation.
        if (GameController.Instance.CheckEnoughGem(Infor.SkipPrice))
        {
            UiManager.Instance.GloryPage.CurDailyQuestItem = this;
            UiManager.Instance.GloryPage.ConfirmSkip.SetActive(true);
        }
    }
    void OnButtonClaimClick()
    {
        Claim();
    }
    public void UpdateItemState(DailyQuestData data)
    {
        if (data.Claimed)
        {
            SetCheckedState();
            // Claimed rows are pinned at their target so the bar reads full; this changes the data
            // in memory without saving it.
            data.Count = Infor.Target;
        }
        else if (data.IsCompeted)
        {
            SetClaimState();
        }
        else
        {
            SetSkipState();
        }
        UpdateProgress(data);
    }
    void UpdateProgress(DailyQuestData data)
    {
        // The fill is Count divided by Target as a fraction; for example, 3 of 5 gives 0.6.
        _imgProgress.fillAmount = (float)data.Count / Infor.Target;
    }
    public void SetClaimState()
    {
        SetButtonState(_objClaim);
    }
    public void SetSkipState()
    {
        SetButtonState(_objSkip);
    }
    public void SetCheckedState()
    {
        SetButtonState(_objChecked);
    }
    void SetButtonState(GameObject curObj)
    {
        // Only the object passed in stays active; the other two are hidden.
        _objChecked.SetActive(_objChecked == curObj);
        _objSkip.SetActive(_objSkip == curObj);
        _objClaim.SetActive(_objClaim == curObj);
    }
    public void Claim()
    {
        SoundExt.PlaySound(SoundController.Instance.ButtonPress);
        // Pays a fifth of the highest car price, split over 8 coin effects. For example, 1000
        // gives 200, added as 25 per effect.
        double price = GameData.Instance.GetMaxPriceOfCar() * 0.2f;
        UiManager.Instance.ConfigurationPage.ShowConfigurationOnlyCoin(GameData.Instance.CoinSprite, BigNumberString.ToBigNumberString(price), () =>
        {
            SetCheckedState();
            var datas = GameData.Instance.DailyQuestDatas;
            // Read before IsCompeted is cleared below, so the later check can still tell a
            // completed quest from a skipped one.
            bool wasCompleted = datas.Datas[Index].IsCompeted;
            datas.Datas[Index].Claimed = true;
            datas.Datas[Index].IsCompeted = false;
            datas.Datas[Index].Count = Infor.Target;
            _imgProgress.fillAmount = 1f;
            GameData.Instance.DailyQuestDatas.Save();
            // Claimed is already set by this point, so DailyGroup's counts include this quest.
            UiManager.Instance.GloryPage.DailyGroup.UpdateMergetTitle();
            UiManager.Instance.GloryPage.DailyGroup.OnItemClaimed();
            double subPrice = price / 8;
            for (int i = 0; i < 8; i++)
            {
                EffectController.Instance.SpawnCoinEffect2(transform.position, () => { GameController.Instance.TotalCoin += subPrice; });
            }
            if (MyAnalytics.Instance != null)
            {
                // Number of quests claimed so far, this one included.
                int finishTime = GameData.Instance.DailyQuestDatas.Datas.Count(s => s.Claimed);
                MyAnalytics.Instance.LogFinishDailyQuest(finishTime, transform.GetSiblingIndex());
            }
            // A skip claims a quest that was never counted as waiting.
            if (wasCompleted) GameData.Instance.DailyQuestDatas.NumQuestAvabile--;
            SoundExt.PlaySound(SoundController.Instance.AddDiamond);
        });
    }
}
