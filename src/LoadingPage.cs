/*
 * Shows the icon of the player's highest car and fills a progress bar linearly over
 * loadingDuration seconds (2 by default). It then runs the callback, fades the page out over 0.3
 * seconds and destroys it, so each page instance can load only once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPage : PageBase
{
    [SerializeField] CanvasGroup _canvasGroup;
    [SerializeField] Image _progress;
    [SerializeField] Image _carIcon;

    public void Loading(Action callBack, float loadingDuration = 2f)
    {
        _carIcon.sprite = GameData.Instance.CarsInfor.Cars[GameController.Instance.MaxLevelCar].Sprite;
        _carIcon.SetNativeSize();
        Show();
        _progress.fillAmount = 0f;
        _progress.DOFillAmount(1f, loadingDuration).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (callBack != null)
                callBack.Invoke();
            GetComponent<Animator>().enabled = false;
            _canvasGroup.DOFade(0, 0.3f).OnComplete(() =>
            {
                Hide();
                Destroy(gameObject);
            }).SetEase(Ease.Linear);
        });
    }
    void Start()
    {

    }
}
