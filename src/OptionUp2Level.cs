/*
 * Offers to raise a car two levels, showing the current car and the car two levels up, paid with 3
 * gems or a rewarded ad. The upgrade callback runs at most once per showing. The close callback
 * runs only through the quit button.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class OptionUp2Level : PageBase
{
    [SerializeField] Animator _anim;
    [SerializeField] Image Car1, Car2;
    Action _callBack;
    Action _onClose;

    public void ShowPopup(int curLevel, Action callBack, Action onClose)
    {
        var cars = GameData.Instance.CarsInfor.Cars;
        Car1.sprite = cars[curLevel].Sprite;
        // curLevel + 2 must be a valid index into Cars.
        Car2.sprite = cars[curLevel + 2].Sprite;
        _callBack = callBack;
        _onClose = onClose;
        Show();
        _anim.Play(0, 0, 0f);
    }
    public void ButtonGemClick()
    {
        int gem = 3;
        if (GameController.Instance.CheckEnoughGem(gem))
        {
            // Gems are charged only while the callback is still pending, so a click after the
            // upgrade has run charges nothing.
            if (_callBack != null)
            {
                _callBack();
                GameController.Instance.TotalGem -= gem;
                _callBack = null;
            }
            Hide();
        }
    }
    public void ButtonVideoClick()
    {
        // When no ad is ready, nothing happens and the popup stays open.
        if (FMod.RewardedAds.IsAvailable)
        {
            FMod.RewardedAds.ShowQuick(()=>
            {
                if (_callBack != null)
                {
                    _callBack();
                }
                _callBack = null;
                Hide();
            });
        }
    }
    public override void ButtonQuitClick()
    {
        base.ButtonQuitClick();
        if (_onClose != null)
        {
            _onClose();
            _onClose = null;
        }
    }
}
