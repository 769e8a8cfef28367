/*
 * Shows one gem pack and buys it as a consumable through Unity IAP. Init sets the labels with a
 * fallback dollar price. It then swaps in the store's localized price, either at once or when IAP
 * initialisation completes. A successful purchase spawns effects immediately and credits the gems
 * one second later.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class GemShopItem : MonoBehaviour
{
    [SerializeField]
    private Text _txtName;
    [SerializeField]
    private Text _txtValue;
    [SerializeField]
    private Text _txtPrice;
    [SerializeField]
    private Button _btnBuy;
    [SerializeField]
    private Image _imgIcon;
    
    private ShopGemInfor _infor;

    /// <summary>
    /// The listener is added in Awake, so clicks work as soon as the object is active.
    /// </summary>
    private void Awake()
    {
        _btnBuy.onClick.AddListener(ButtonBuyClicked);
    }

    /// <summary>
    /// The gem credit is delayed by one second with ignoreTimeScale set and SetUpdate(true), so it
    /// still arrives if the game's time scale is zero. The eight gem effects start at this item's
    /// position.
    /// </summary>
    private void ButtonBuyClicked()
    {
        NotifyManager.Instance.ShowNotify("Initiating purchase...");
        UnityIap.Instance.BuyConsumable(_infor.Key, () =>
        {
            DOVirtual.DelayedCall(1, () =>
            {
                GameController.Instance.TotalGem += _infor.Value;
            }, true).SetUpdate(true);
            for (int i = 0; i < 8; i++)
            {
                EffectController.Instance.SpawnGemEffect(transform.position,()=>{});
            }
            NotifyManager.Instance.ShowBuyGemSuccessed(_infor.Value);
        }, () =>
        {
            Debug.Log("Buy failed: "+_infor.Key);
            NotifyManager.Instance.ShowNotify("Failed");
        });
        
    }
    
    

    /// <summary>
    /// The "$" price stays visible until the store reports a localized price. If IAP is not yet
    /// initialised, UpdateLocalPrice is subscribed to the completion event.
    /// </summary>
    public void Init(ShopGemInfor infor)
    {
        _infor = infor;
        _txtName.text = infor.Name;
        _txtValue.text = infor.Value.ToString();
        _txtPrice.text = "$"+infor.Price;
        _imgIcon.sprite = infor.Sprite;
        _imgIcon.SetNativeSize();
        UpdateLocalPrice();
        if (!UnityIap.Instance.IsInitialized())
        {
            UnityIap.Instance.OnInitComplete += UpdateLocalPrice;
        }
    }

    /// <summary>
    /// Removes the subscription so the IAP singleton does not call back into a destroyed item.
    /// </summary>
    void OnDestroy()
    {
        UnityIap.Instance.OnInitComplete -= UpdateLocalPrice;
    }

    /// <summary>
    /// Does nothing until IAP is initialised; it then reads the product matching _infor.Key.
    /// </summary>
    public void UpdateLocalPrice()
    {
        if (UnityIap.Instance.IsInitialized())
        {
            _txtPrice.text = UnityIap.m_StoreController.products.WithID(_infor.Key).metadata.localizedPriceString;
        }
    }
}
