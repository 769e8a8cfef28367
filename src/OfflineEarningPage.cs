/*
 * Pays out offline earnings at the normal rate, doubled after a rewarded ad, or tripled for a gem
 * cost. Every path ends in Hide, which spawns five coin effects around the amount, credits the
 * coins through the first one and saves the last time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Stores;
public class OfflineEarningPage : PageBase
{
    [SerializeField] Text _txtValue;
    double _value;
    float _multiplier;
    public void ShowOfflineEarningPage(double value)
    {
        _txtValue.text = BigNumberString.ToBigNumberString(value);
        // Reset on each showing so a boost from an earlier showing does not carry over.
        _multiplier = 1f;
        _value = value;
        Show();

        MyAnalytics.Instance.LogShowOfflineEarning();
    }
    public void ButtonX2Click()
    {
        if (FMod.RewardedAds.IsAvailable)
        {
            GameController.IsShowAds = true;
            FMod.RewardedAds.ShowQuick(()=>
            {
                _multiplier = 2f;
                Process();
				// An ad watched here also counts toward the watch-ad daily quest.
				GameData.Instance.CountDailyQuest(DailyQuestType.Watch_ad_once, 1);
                MyAnalytics.Instance.LogBoostOfflineEarning();
            });
        }
        else
        {
            NotifyManager.Instance.ShowAdsUnavaibleNotify();
        }
    }

    public void ButtonX3Click()
    {
        if (GameController.Instance.CheckEnoughGem(GameDefine.NumGemX3OfflineEarning))
        {
            _multiplier = 3f;
            Process();
            // Gems are taken after Process has already hidden the page and queued the coins.
            GameController.Instance.TotalGem -= GameDefine.NumGemX3OfflineEarning;
            MyAnalytics.Instance.LogBoostOfflineEarning();
        }
    }

    void Process()
    {
        Hide();
    }
    public override void Hide()
    {
        // Only this first effect adds coins: value times multiplier, read when the effect lands.
        // For example, 1000 tripled gives 3000. The other four effects add nothing.
        EffectController.Instance.SpawnCoinEffect(_txtValue.transform.position + GetRandomPosition(), () => { GameController.Instance.TotalCoin += _value * _multiplier; });
        EffectController.Instance.SpawnCoinEffect(_txtValue.transform.position + GetRandomPosition(), () => { });
        EffectController.Instance.SpawnCoinEffect(_txtValue.transform.position + GetRandomPosition(), () => { });
        EffectController.Instance.SpawnCoinEffect(_txtValue.transform.position + GetRandomPosition(), () => { });
        EffectController.Instance.SpawnCoinEffect(_txtValue.transform.position + GetRandomPosition(), () => { });
        base.Hide();
        GameController.Instance.SaveLastTime();
    }
    Vector3 GetRandomPosition()
    {
        // Offsets each effect by up to one unit on both axes.
        return new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
    }
}
