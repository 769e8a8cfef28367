/*
 * Reward confirmation page. Each show method sets the icon and amounts, picks which labels are
 * visible and stores a close callback. Confirm runs an interstitial step, then the callback, then
 * hides the page. ShowGroup switches between the coin/gem group and the background group.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfigurationPage : PageBase
{
    /// <summary>
    /// Holds only the latest callback, so a second show before confirm replaces the first.
    /// ShowUnlockBackground leaves it as it was.
    /// </summary>
    private Action _onConfigurationClose;

    public GameObject GroupCoinGem;
    public Image ImgConfigurationIcon;
    public Text TxtCoinValue;
    public Text TxtGemValue;
    
    public GameObject GroupBackground;
    public Image ImgConfigurationIcon2;

    public void ShowUnlockBackground(Sprite sprite)
    {
        ShowGroup(GroupBackground);
        ImgConfigurationIcon2.sprite = sprite;
        Show();
    }

    /// <summary>
    /// Passing any object other than the two groups hides both.
    /// </summary>
    public void ShowGroup(GameObject cur)
    {
        GroupCoinGem.SetActive(cur == GroupCoinGem);
        GroupBackground.SetActive(cur == GroupBackground);
    }

    public void ShowConfigurationOnlyCoin(Sprite icon, string value, Action callback)
    {
        _onConfigurationClose = callback;
        ImgConfigurationIcon.sprite = icon;
        // Resizes the icon to a width of 200 so differently sized sprites fill the same area.
        GameHelper.SetSizeFollowWidth(ImgConfigurationIcon,200);
        TxtCoinValue.text = value;
        Show();
        
        // Label visibility is set after Show, so the page is already active when the labels are
        // switched.
        TxtGemValue.gameObject.SetActive(false);
        TxtCoinValue.gameObject.SetActive(true);
        ShowGroup(GroupCoinGem);
    }

    public void ShowConfigurationOnlyGem(Sprite icon, string value, Action callback)
    {
        
        _onConfigurationClose = callback;
        ImgConfigurationIcon.sprite = icon;
        GameHelper.SetSizeFollowWidth(ImgConfigurationIcon, 200);
        TxtGemValue.text = value;
        Show();
        
        TxtGemValue.gameObject.SetActive(true);
        TxtCoinValue.gameObject.SetActive(false);
        ShowGroup(GroupCoinGem);
    }

    public void ShowConfigurationCoinAndGem(Sprite icon, string value, Action callback)
    {
        _onConfigurationClose = callback;
        ImgConfigurationIcon.sprite = icon;
        GameHelper.SetSizeFollowWidth(ImgConfigurationIcon, 200);
        TxtCoinValue.text = value;
        Show();
        
        // The gem amount is fixed at GiftGemValue whatever value the caller passes.
        TxtGemValue.text = GameDefine.GiftGemValue.ToString();
        TxtGemValue.gameObject.SetActive(true);
        TxtCoinValue.gameObject.SetActive(true);
        ShowGroup(GroupCoinGem);
    }

    public void ButtonConfigurationConfirmClick()
    {
        // The callback and Hide run only when ShowQuick invokes this lambda, so the reward is
        // applied after the ad step.
        FMod.InterstitialAds.ShowQuick(()=>
        {
            if (_onConfigurationClose != null)
            {
                _onConfigurationClose();
            }
            Hide();
        });
    }
}
