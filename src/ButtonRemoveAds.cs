/*
 * Shows the remove-ads price, starting from fixed text and switching to the store's localized
 * price once IAP is initialized. A click starts the non-consumable purchase, and a second button
 * starts a restore. The buy button is disabled when interstitials and banners are already off; a
 * successful purchase turns them off and disables it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ButtonRemoveAds : MonoBehaviour {
    [SerializeField]
    Text _txtPrice;
    [SerializeField]
    Button _btn;
    [SerializeField]
    Button _btnRestore;

	void Start () {
        // Fallback text that stays if IAP never initializes or the product isn't found.
        _txtPrice.text = "$2.99";
        UpdateLocalPrice();
        if(!UnityIap.Instance.IsInitialized())
        {
            // Waits for initialization only when it hasn't happened yet; removing the handler in
            // OnDestroy is harmless if it was never added.
            UnityIap.Instance.OnInitComplete += UpdateLocalPrice;
        }
        if (!FMod.Ads.EnableInterAndBanner)
        {
            _btn.interactable = false;
        }
        else
        {
            _btn.onClick.AddListener(ButtonRemoveAdsClick);
        }
        _btnRestore.onClick.AddListener(() =>
        {
            NotifyManager.Instance.ShowNotify("Restoring IAP...");
            UnityIap.Instance.RestorePurchases();
        });
    }

    void OnDestroy()
    {
        UnityIap.Instance.OnInitComplete -= UpdateLocalPrice;
    }

    public void UpdateLocalPrice()
    {
        UnityIap iap = UnityIap.Instance;
        if (iap.IsInitialized())
        {
            // Same product ID as the one passed to BuyNonConsumable.
            Product product = UnityIap.m_StoreController.products.WithID("fm07_remove_ads");
            if (product != null)
            {
                _txtPrice.text = product.metadata.localizedPriceString;
            }
        }
    }

    void ButtonRemoveAdsClick()
    {
        NotifyManager.Instance.ShowNotify("Initiating purchase...");
        UnityIap.Instance.BuyNonConsumable("fm07_remove_ads", () =>
        {
            FMod.Ads.EnableInterAndBanner = false;
            _btn.interactable = false;
        }, null);
    }
}
