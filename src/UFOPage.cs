/*
 * UFO reward popup that offers one of two random bonuses, paid for with 3 gems or a rewarded ad.
 * The static MustChange makes the next enable reroll the bonus only after a reward has been
 * claimed; otherwise the same offer appears again. Type records which bonus is shown, and Progress
 * applies it.
 */
using System;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using Stores.common;
using UnityEngine;
using UnityEngine.UI;

public class UFOPage : PageBase
{

    public static bool MustChange = false;
    public Text TxtDescription;
    public GameObject Gr1;
    public GameObject Gr2;
    public Sprite Spr1;
    public Sprite Spr2;
    public int Type;
    public string Text1 = "COMBO METER MAX!";
    public string Text2 = "REWARD BOX X4!";
    private void Start()
    {
        RandomBonus();
    }

    private void OnEnable()
    {
        if (!MustChange) return;
        RandomBonus();
    }

    public void RandomBonus()
    {
        // The integer Range excludes 100, so the values 0 to 49, half of all outcomes, give the
        // combo bonus.
        if (UnityEngine.Random.Range(0, 100) < 50)
        {
            SetBonus1();
        }
        else
        {
            SetBonus2();
        }

        MustChange = false;
    }

    public void ButtonGemClick()
    {
        if (GameController.Instance.CheckEnoughGem(3))
        {
            GameController.Instance.TotalGem -= 3;
            Progress();
        }
    }

    public void ButtonRewardClick()
    {
        // When no ad is available, the click does nothing.
        if (FMod.RewardedAds.IsAvailable)
            FMod.RewardedAds.ShowQuick(() =>
            {
                Progress();
            });
    }

    private void Progress()
    {
        MustChange = true;
        if (Type == 1)
        {
            UiManager.Instance.ComboBar.AddPoints(120);
        }
        else
        {
            // Bonus 2 sets the UFO bonus count to 4 and lets GameController apply it.
            GameController.Instance.UFOBonuseNumber = 4;
            GameController.Instance.CheckUFOBonuse();
        }

        UFOController.Instance.ResetState();
        Hide();
        MyAnalytics.Instance.LogGotUfoReward();
    }
    public void SetBonus1()
    {
        TxtDescription.text = Text1;
        Gr1.SetActive(true);
        Gr2.SetActive(false);
        Type = 1;
    }
    
    public void SetBonus2()
    {
        TxtDescription.text = Text2;
        Gr2.SetActive(true);
        Gr1.SetActive(false);
        Type = 2;
    }
}
