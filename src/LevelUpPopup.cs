/*
 * Level-up popup that shows the new level with its gold and gem rewards, and runs a close callback
 * once it has hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpPopup : PageBase
{
    Action _onClose;
    [SerializeField] Text _txtGem, _txtGold;
    [SerializeField] Text _txtLevel;
    public void ShowLevelUp(int level, double numGold, int numGem, Action onClose)
    {
        _onClose = onClose;
        _txtGem.text = "+" + numGem;
        _txtLevel.text = level.ToString();
        _txtGold.text = "+" + BigNumberString.ToBigNumberString(numGold);
        Show();
    }
    public override void Hide()
    {
        // At double speed, or before the tutorial finishes, the popup closes at once. Otherwise
        // HidePopup is handed to the interstitial ad call as its callback.
        if (GameController.Instance.IsX2Speed || !TutorialPage.IsFinish)
        {
			HidePopup();	
        }else
		{
			FMod.InterstitialAds.ShowQuick(HidePopup);
		}
    }

    void HidePopup()
    {
        base.Hide();
        if (_onClose != null)
        {
            _onClose();
        }
    }
}
