/*
 * Top bar of the game screen. In Start it subscribes to GameController's coin, gem, level and
 * exp-progress events. Gems and level update at once, while coins and the exp bar ease toward
 * their targets in Update and play a short zoom tween. It also shows notification dots for
 * available quests and for the shop.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GamePage : PageBase
{
    [Header("TOPBAR")]
    [SerializeField] private Text _txtPlayerLevel;
    [SerializeField] private Text _txtCoin;
    [SerializeField] private Text _txtGem;
    [SerializeField] private Image _progress;

    [Space(20)]
    [Header("Notify Obj")]
    [SerializeField] private GameObject _gloryNotify;
    [SerializeField] private GameObject _shopNotify;

    
    [SerializeField] private RectTransform _expBar;
    [SerializeField] private RectTransform _coinBar;
    
    [SerializeField] private bool IsChange;
    bool _isCoinChange;
    bool _isGemChange;
    bool _isProgressBarChange;
    bool _isRunToFull;
    double _targetCoin;
    int _targetGem;
    float _targetProgress;
    double _curCoin;
    int _curGem;
    float _curProgress;
    /// <summary>
    /// Lerp factor; at 60 fps, deltaTime * 10 is about 0.167, so each frame closes about a sixth of
    /// the remaining gap.
    /// </summary>
    private float Speed = 10;
    private Tween _expBarZoomTween;
    private Tween _coinBarZoomTween;
    public GameObject X2Speed;
    public GameObject X5Income;

    void Start()
    {
        // Set directly instead of through SetCoin, so startup shows the value without animation or
        // zoom.
        _txtCoin.text = BigNumberString.ToBigNumberString(GameController.Instance.TotalCoin);
        GameController.Instance.OnTotalCoinChanged += SetCoin;
        SetGem(GameController.Instance.TotalGem);
        GameController.Instance.OnTotalGemChanged += SetGem;
        SetLevel(GameController.Instance.PlayerExp);
        GameController.Instance.OnPlayerExpChanged += SetLevel;
        _progress.fillAmount =(float) GameController.Instance.GetExpProcessPercent();
        GameController.Instance.OnPlayerExpProgressChanged += (double i) =>
        {
            _isProgressBarChange = true;
            // The value passed in is ignored; the target is read again from GetExpProcessPercent.
            _targetProgress = (float) GameController.Instance.GetExpProcessPercent();
            RunExpBarZoomAnim();
        };
        // Starting points for the easing, so the first change animates from the displayed values.
        _curCoin = GameController.Instance.TotalCoin;
        _curProgress = (float) GameController.Instance.GetExpProcessPercent();

        UpdateShopNotify();

        InitEvents();
    }

    void InitEvents()
    {
        GameData.OnNumQuestAvabileChanged += CheckNotifyQuest;
        CheckNotifyQuest();
    }

    void OnDestroy()
    {
        GameData.OnNumQuestAvabileChanged -= CheckNotifyQuest;
    }

    void CheckNotifyQuest()
    {
        int numQuestAvabile =
            GameData.Instance.MissionDatas.NumQuestAvabile +
            GameData.Instance.DailyQuestDatas.NumQuestAvabile;
        // Either quest list having an available quest is enough to show the dot.
        _gloryNotify.SetActive(numQuestAvabile > 0);
    }

    void Update()
    {
        if (_isCoinChange)
        {
            _curCoin = BMath.Lerp(_curCoin, _targetCoin, Time.deltaTime * Speed);
            // Stops within one coin of the target and snaps to it exactly.
            if (Math.Abs(_targetCoin - _curCoin) < 1)
            {
                _isCoinChange = false;
                _curCoin = _targetCoin;
            }
            _txtCoin.text = BigNumberString.ToBigNumberString(_curCoin);
        }

        if (_isProgressBarChange)
        {
            if (_isRunToFull)
            {
                // Level-up wrap: the bar eases to 1, resets to 0 once within 0.01, then eases to
                // the new target. For example, from 0.8 with target 0.2 it climbs to about 0.99,
                // drops to 0, then rises to 0.2.
                _curProgress = Mathf.Lerp(_curProgress, 1, Time.deltaTime * Speed);
                if (Mathf.Abs(1 - _curProgress) < 0.01f)
                {
                    _isRunToFull = false;
                    _curProgress = 0;
                }
            }
            else
            {
                _curProgress = Mathf.Lerp(_curProgress, _targetProgress, Time.deltaTime * Speed);
            }

            _progress.fillAmount = _curProgress;

            // The animation stops at the target only after the wrap, so a target near 1 still wraps.
            if (!_isRunToFull && Mathf.Abs(_targetProgress - _curProgress) < 0.01f)
            {
                _isProgressBarChange = false;
            }
        }
    }

    /// <summary>
    /// Only sets the flag; Update acts on it only while a progress change is also pending.
    /// </summary>
    public void SetRunToFullExpProgressBar()
    {
        _isRunToFull = true;
    }

    void SetCoin(double numCoin)
    {
        _isCoinChange = true;
        _targetCoin = numCoin;

        RunCoinBarZoomAnim();
    }
    void SetGem(int numGem)
    {
        _txtGem.text =  numGem.ToString();
    }
    void SetLevel(int level)
    {
        _txtPlayerLevel.text = (level + 1).ToString();
    }


    public void ButtonShopClick()
    {
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.ButtonPress);
        UiManager.Instance.ShopPage.OpenTap(0);
        IsShopNotify = false;
    }

    public void ButtonRankClick()
    {
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.ButtonPress);
        UiManager.Instance.RatePopup.Show();
    }

    public void ButtonGloryClick()
    {
        SoundController.Instance.PlaySoundEffect(SoundController.Instance.ButtonPress);
        UiManager.Instance.GloryPage.Show();
    }



    public void ShowLevelUpEffect()
    {
        _txtPlayerLevel.transform.localScale = Vector3.one;
        // Scales to 1.3 over 0.3 seconds and back again.
        _txtPlayerLevel.transform.DOScale(1.3f, 0.3f).SetLoops(2, LoopType.Yoyo);
    }


    public void RunExpBarZoomAnim()
    {
        // Resetting the scale and killing the running tween lets a quick second change restart the
        // zoom from 1, rather than stacking tweens or growing from a mid-zoom size.
        _expBar.transform.localScale = Vector3.one;
        if (_expBarZoomTween != null && _expBarZoomTween.IsPlaying())
        {
            _expBarZoomTween.Kill();
        }

        _expBarZoomTween = _expBar.transform.DOScale(1.1f, 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    public void RunCoinBarZoomAnim()
    {
        _coinBar.transform.localScale = Vector3.one;
        if (_coinBarZoomTween != null && _coinBarZoomTween.IsPlaying())
        {
            _coinBarZoomTween.Kill();
        }

        _coinBarZoomTween = _coinBar.transform.DOScale(1.1f, 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    public void OpenShopPage(int tabIndex)
    {
        // Tab 1 stays unavailable until the tutorial is finished; every other tab opens directly.
        if (tabIndex == 1)
        {
            if (TutorialPage.IsFinish)
            {
                UiManager.Instance.ShopPage.OpenTap(tabIndex);
            }
            else
            {
                NotifyManager.Instance.ShowShowNotAvailableYet();
            }
        }
        else
        {
            UiManager.Instance.ShopPage.OpenTap(tabIndex);
        }
    }


    public void ButtonFeedbackClick()
    {
        UiManager.Instance.RatePopup.ShowFeedbackPopup();
    }

    public void ButtonCoinShopClick()
    {
        // The coin and gem buttons both open tab 0.
        UiManager.Instance.ShopIAP.OpenTab(0);

    }
    public void ButtonGemShopClick()
    {
        UiManager.Instance.ShopIAP.OpenTab(0);
    }

    public void ButtonX2Tap()
    {
        CarRunManager.Instance.ActiveCarLighting();
    }

    public void ButtonDrivingSlotClick()
    {
        // Opens the slot-purchase popup only while fewer running slots are unlocked than the
        // maximum.
        if (GameData.Instance.CarData.NumRunSlotAvaible < GameDefine.MaxRunningSlots)
        {
            UiManager.Instance.QuickSlotBuy.ShowPopup(QuickSlotBuyType.Running);
        }
    }

    public void ButtonShop2Click()
    {
        UiManager.Instance.ShopIAP.OpenTab(1);
    }

    public void ButtonPlayerInforClick()
    {
        UiManager.Instance.PlayerInfor.Show();
    } 
    public bool IsShopNotify
    {
        // Off until first set; the setter saves the value and refreshes the dot at once, and
        // ButtonShopClick clears it.
        get { return  PlayerPrefsUtility.GetBool("IsShopNotify", false); }
        set
        {
            PlayerPrefsUtility.SetBool("IsShopNotify", value);
            UpdateShopNotify();
        }
    }

    public void UpdateShopNotify()
    {
        _shopNotify.SetActive(IsShopNotify);
    }

}
