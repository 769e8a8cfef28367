/*
 * Popup that plays two cars of one level merging into the next level's car, with a bar for
 * progress through all car levels. ShowMerge fills the images, lowers the music and stores a
 * callback. Hide restores the music and runs the callback once, after an interstitial if the
 * tutorial is finished, or at once during the tutorial.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DigitalRuby.FlareSuite;
using DigitalRuby.LightningBolt;
using UnityEngine;
using UnityEngine.UI;

public class UnlockPage : PageBase
{
    [SerializeField] private Image _img1;
    [SerializeField] private Image _img2;
    [SerializeField] private Image _img3;
    [SerializeField] private Image _imgNextCar;
    [SerializeField] private Animator _anim1;
    public GameObject NextCarObj;
    private Action _callBack;

    [SerializeField]
    private Image ImgIncomeProgress;
    /// <summary>
    /// curLevel + 1 must be a valid car index. With curLevel 4 and 20 cars, the bar fills to 5/20 =
    /// 0.25.
    /// </summary>
    public void ShowMerge(int curLevel, Action callBack)
    {
        if (TutorialPage.Instance != null)
        {
            TutorialPage.Instance.HideMask();
        }
        List<CarInfor> cars = GameData.Instance.CarsInfor.Cars;
        _img1.sprite = cars[curLevel].Sprite;
        _img2.sprite = cars[curLevel].Sprite;
        _img3.sprite = cars[curLevel + 1].Sprite;
        NextCarObj.SetActive(false);

        ImgIncomeProgress.fillAmount = (curLevel + 1) / (float)GameController.Instance.TotalCarIngame;
        
        // The next car appears after 1.5 s; the true argument makes the delay ignore the time
        // scale.
        DOVirtual.DelayedCall(1.5f, () =>
        {
            NextCarObj.SetActive(true);
        }, true);
        Show();
        _callBack = callBack;
        // Restarts the current animator state on layer 0 from its beginning.
        _anim1.Play(0,0,0);
    }

    public override void Hide()
    {
        if (TutorialPage.IsFinish)
        {
            FMod.InterstitialAds.ShowQuick(() =>
            {
                base.Hide();
                if (_callBack != null)
                {
                    _callBack();
                    // Cleared after one call, so the callback runs once per ShowMerge.
                    _callBack = null;
                }            
                SoundController.Instance.SetBackgroundSoundVolume(SoundController.Instance.MenuBackgroundSound.Volume);
            });
        }
        else
        {
            base.Hide();
            if (_callBack != null)
            {
                _callBack();
                _callBack = null;
            }            
            SoundController.Instance.SetBackgroundSoundVolume(SoundController.Instance.MenuBackgroundSound.Volume);

            // ShowMerge hid the tutorial mask; while the road step is still pending, the mask is
            // shown again at its last placement.
            if (!TutorialPage.IsFirstRoad)
            {
                TutorialPage.Instance.ShowMask();
            }
        }
        
    }

    public override void Show()
    {
        base.Show();
        // Volume is cut to a third while the popup is open; Hide restores it.
        SoundController.Instance.SetBackgroundSoundVolume(SoundController.Instance.MenuBackgroundSound.Volume / 3);
    }

    public void OnShowNextCar()
    {
    }

    public void ButtonShareClick()
    {
        Sharing.Instance.ShareCurrentMaxCar();
    }
}
