/*
 * Wires a button to a rewarded ad; when the ad's callback runs, three gems spawn at the origin and
 * analytics logs it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WatchAdsGetGem : MonoBehaviour
{
    public Button Btn;

    private void Start()
    {
        Btn.onClick.AddListener(BtnClick);
    }

    public void BtnClick()
    {
        FMod.RewardedAds.ShowQuick(() =>
            {
                EffectController.Instance.SpawnGems(3, Vector3.zero);
                MyAnalytics.Instance.LogWatchedAdsForGems();
            });
    }
}
