/*
 * Drives one background shop entry through four display states, chosen from saved ownership, the
 * current background index and the unlock rule: Used, Use, Lock or Buy. UpdateButtonState shows
 * exactly one of the four button objects. The owning group sets Index before calling Init, and the
 * click handlers change the saved data and then redraw this entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundShopItem : MonoBehaviour
{

    [HideInInspector]
    public BackgroundShopGroup BackgroundShopGroup;
    /// <summary>
    /// Position in the background table; it also indexes the saved background data.
    /// </summary>
    public int Index;
    public Image ImgIcon;
    public Image ImgBackground;
    public Text TxtGemPrice;
    public Text TxtName;
    public GameObject ObjHoiCham;
    public GameObject BtnBuy;
    public GameObject BtnUse;
    public GameObject Used;
    /// <summary>
    /// Locked by car level
    /// </summary>
    public GameObject Lock;
    private BackgroundInfor _infor;
    private void Start()
    {
        BtnBuy.GetComponent<Button>().onClick.AddListener(OnButtonBuyClick);
        BtnUse.GetComponent<Button>().onClick.AddListener(OnButtonBtnUseClick);
    }

    public void Init(BackgroundInfor infor)
    {
        _infor = infor;
        ImgIcon.sprite = infor.Icon;
        TxtGemPrice.text = infor.GemPrice.ToString();
        TxtName.text = _infor.Name;
        UpdateState();
    }

    /// <summary>
    /// Example: if bought and CurBackgroundIndex equals Index, the entry shows Used; if bought but
    /// not current, it shows Use. If not bought and the row is unlocked by car level, it shows Lock
    /// and the name is blanked; otherwise it shows Buy.
    /// </summary>
    public void UpdateState()
    {
        var data = GameData.Instance.BackgroundDatas.Datas[Index];
        if (data.Bought)
        {
            if (BackgroundManager.CurBackgroundIndex == Index)
            {
                SetUsedState();
            }
            else
            {
                SetUseState();
            }
        }
        else
        {
            if (_infor.IsUnlockByCarLevel)
            {
                SetUnlockByCarLevelState();
                TxtName.text = string.Empty;
            }
            else
            {
                SetBuyState();
            }
        }
    }

    /// <summary>
    /// Resets the old active entry first, because CurBackgroundIndex is read before SetBackground
    /// is called. It then applies this background, marks this entry Used, recalculates income and
    /// logs the choice.
    /// </summary>
    void OnButtonBtnUseClick()
    {
        BackgroundShopGroup.ResetToUseState(BackgroundManager.CurBackgroundIndex);
        BackgroundManager.Instance.SetBackground(Index);
        SetUsedState();
        InComController.Instance.UpdateIncome();
        MyAnalytics.Instance.LogUseBackground(Index);
    }

    /// <summary>
    /// If the gem check fails, nothing changes. On success the price is deducted, the purchase is
    /// saved, and the entry shows Use; the purchase does not apply the background.
    /// </summary>
    void OnButtonBuyClick()
    {
        if(GameController.Instance.CheckEnoughGem(_infor.GemPrice))
        {
            GameController.Instance.TotalGem -= _infor.GemPrice;
            GameData.Instance.BackgroundDatas.SetBougth(Index);
            SetUseState();
        }
    }

    public void SetBuyState()
    {
        UpdateButtonState(BtnBuy);
    }

    /// <summary>
    /// Greys the frame and icon. Only SetUseState restores the colours through SetNormalState.
    /// </summary>
    public void SetUnlockByCarLevelState()
    {
        ImgBackground.color = new Color(0.8f,0.8f,0.8f,1);
        ImgIcon.color = new Color(.3f, .3f, .3f, 1);
        ObjHoiCham.SetActive(true);
        UpdateButtonState(Lock);
    }

    /// <summary>
    /// Undoes the greyed look and restores the name that the locked state blanked.
    /// </summary>
    public void SetNormalState()
    {
        ImgBackground.color = Color.white;
        ImgIcon.color = Color.white;
        ObjHoiCham.SetActive(false);
        Lock.gameObject.SetActive(false);
        TxtName.text = _infor.Name;

    }

    public void SetUseState()
    {
        SetNormalState();
        UpdateButtonState(BtnUse);
    }

    public void SetUsedState()
    {
        UpdateButtonState(Used);
    }

    /// <summary>
    /// The object passed in is activated and every other one of the four is hidden.
    /// </summary>
    void UpdateButtonState(GameObject obj)
    {
        BtnBuy.SetActive(BtnBuy==obj);
        BtnUse.SetActive(BtnUse==obj);
        Used.SetActive(Used==obj);
        Lock.SetActive(Lock==obj);
    }
}
