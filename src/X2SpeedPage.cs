/*
 * Shows and extends a double-speed timer held in GameController.X2TimeCountDown. A coroutine
 * refreshes the fill bar and mm:ss text once per second. Both buy buttons go through Process,
 * which runs a one-shot callback and adds 90 seconds capped at 1800. Each button then counts the
 * daily quest and raises the completion hook; the gem path also deducts gems.
 */
using Nornerel.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class X2SpeedPage : PageBase
{
    public Image X2SpeedProgress;

    public Action CallBack;

    public Coroutine _view;

    public Text TxtProgress;

    WaitForSeconds _w = new WaitForSeconds(1f);

    private void OnEnable()
    {
        if (GameController.Instance != null)
        {
            UpdateProgress();
            // UpdateProgress reads GameController.Instance, so both steps are skipped until it
            // exists.
            _view = StartCoroutine(TimeTick());
        }
    }

    private void OnDisable()
    {
        if (_view != null)
        {
            StopCoroutine(_view);
        }
    }

    public override void Show()
    {
        base.Show();
        // The first double-speed hook fires on each Show while the tutorial is unfinished.
        if (!TutorialPage.IsFinish)
        {
            if (GameController.OnFirstX2SpeedCompleted != null)
            {
                GameController.OnFirstX2SpeedCompleted();
            }
        }
    }

    void Start()
    {
        UpdateProgress();
        _view = StartCoroutine(TimeTick());
    }

    IEnumerator TimeTick()
    {
        while (true)
        {
            UpdateProgress();
            yield return _w;
        }
    }

    public void ShowX2SpeedPage(Action callBack)
    {
        // The stored callback is consumed by the next Process and then cleared, so it runs at most
        // once per ShowX2SpeedPage.
        CallBack = callBack;
        Show();
    }

    public void ButtonRewardClick()
    {
        if (FMod.RewardedAds.IsAvailable)
        {
            GameController.IsShowAds = true;
            FMod.RewardedAds.ShowQuick(() =>
            {
                Process();

                GameData.Instance.CountDailyQuest(DailyQuestType.X2Speed, 1);

                if (GameController.OnClickX2SpeedCompleted != null)
                {
                    GameController.OnClickX2SpeedCompleted();
                }
            });
        }
        else
        {
            NotifyManager.Instance.ShowAdsUnavaibleNotify();
        }
    }

    public void ButtonGemClick()
    {
        if (GameController.Instance.CheckEnoughGem(GameDefine.NumGemX2Speed))
        {
            // CheckEnoughGem gates both the activation and the deduction, so nothing happens when
            // gems are short.
            Process();
            GameController.Instance.TotalGem -= GameDefine.NumGemX2Speed;

            GameData.Instance.CountDailyQuest(DailyQuestType.X2Speed, 1);
            if (GameController.OnClickX2SpeedCompleted != null)
            {
                GameController.OnClickX2SpeedCompleted();
            }
        }
    }

    void UpdateProgress()
    {
        float progress = GameController.Instance.X2TimeCountDown;
        // Fill is the fraction of the 1800-second cap: 900 seconds left gives 0.5 and the text
        // 15:00.
        X2SpeedProgress.fillAmount = progress / 1800;
        TimeSpan t = TimeSpan.FromSeconds(progress);
        TxtProgress.text = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
    }

    void Process()
    {
        if (CallBack != null)
        {
            CallBack();
            CallBack = null;
        }

        // Each activation adds 90 seconds; from 1750 the sum 1840 is clamped back to 1800.
        GameController.Instance.X2TimeCountDown += 90;
        if (GameController.Instance.X2TimeCountDown > 1800)
        {
            GameController.Instance.X2TimeCountDown = 1800;
        }
        UpdateProgress();

        MyAnalytics.Instance.LogActivateX2();
    }

    public override void Hide()
    {
        base.Hide();
        // Hiding the page also finishes the tutorial, on every hide.
        TutorialPage.Instance.FinishTutorial();
    }
}
