using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main class to setup and look up IAP products  
/// </summary>
public class UnityIap : MonoBehaviour, IStoreListener
{
    //===========================================================
    //  Consts
    //===========================================================

    /// <summary>
    /// This will be the ID that the Store recognizes as the "pay disable ad" product.
    /// </summary>
    public const string RemoveAdsKey = "fm07_remove_ads";

    //===========================================================
    //  Variables
    //===========================================================

    //  Static
    public static UnityIap Instance;
    /// <summary>
    /// Static so the store connection outlives this component; Start skips initialization once it
    /// is set.
    /// </summary>
    public static IStoreController m_StoreController;          // The Unity Purchasing system.
    public static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    //  Public
    public bool IsRequesting;
    /// <summary>
    /// Blocks a second Initialize call while one is pending; cleared in OnInitialized and
    /// OnInitializeFailed.
    /// </summary>
    public bool IsProcessInit;

    //  Event
    public Action OnBuyFailed;
    public Action OnInit;
    public Action OnBuyCompleted;
    public Action<string> OnPurchasingComplete;
    public Action OnRestoreCompleted;
    public Action OnInitComplete;

    string _curProductId;

    //===========================================================
    //  Main Methods
    //===========================================================

    private void Awake()
    {
        // The most recently awoken component replaces any earlier one.
        Instance = this;
    }

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            Debug.Log("Init Iap");
            InitializePurchasing();
        }
    }

    //===========================================================
    //  Store Methods
    //===========================================================

    public void InitializePurchasing()
    {
        // Returns when a request is already pending or done, so repeated calls from BuyProductID
        // don't stack.
        if (IsProcessInit || IsInitialized())
        {
            return;
        }

        IsProcessInit = true;

        // Create a builder, first passing in a suite of Unity provided stores.
        StandardPurchasingModule mod = StandardPurchasingModule.Instance();
        mod.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        //  Add consumable id
        List<ShopGemInfor> gems = GameData.Instance.ShopGemInfors.Rows;
        foreach (ShopGemInfor gem in gems)
        {
            // Rows with an empty Key are not registered as products.
            if (gem.Key != string.Empty)
            {
                builder.AddProduct(gem.Key, ProductType.Consumable);
            }
        }

        //  Add non consumable id
        builder.AddProduct(RemoveAdsKey, ProductType.NonConsumable);

        // Fires once products are registered, before the store answers; OnInitComplete marks
        // readiness.
        if (OnInit != null)
        {
            OnInit();
        }

        Debug.Log("Add Iap key done");
        UnityPurchasing.Initialize(this, builder);
    }

    //===========================================================
    //  Buy Methods
    //===========================================================

    /// <summary>
    /// Buy a consumable product type
    /// </summary>
    public void BuyConsumable(string id, Action onBuyCompleted = null, Action onBuyFailed = null)
    {
        // Only one purchase runs at a time; calls made while IsRequesting are dropped and their
        // callbacks never run.
        if (IsRequesting)
        {
            return;
        }

        // Callbacks are replaced on every call, so they belong to this purchase only.
        OnBuyCompleted = onBuyCompleted;
        OnBuyFailed = onBuyFailed;
        IsRequesting = true;
        BuyProductID(id);
    }

    /// <summary>
    /// Same flow as BuyConsumable; the product type comes from registration, not from this method.
    /// </summary>
    public void BuyNonConsumable(string id, Action onBuyCompleted = null, Action onBuyFailed = null)
    {
        if(IsRequesting)
        {
            return;
        }

        OnBuyCompleted = onBuyCompleted;
        OnBuyFailed = onBuyFailed;
        IsRequesting = true;
        BuyProductID(id);
    }

    public void BuySubscription()
    {

    }

    void BuyProductID(string productId)
    {
        _curProductId = productId;
        if (IsInitialized())
        {
            // get a reference to a Product using Purchasing 
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {

                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // asynchronously make a purchase.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
            // The purchase is not retried here; when initialization ends, only IsRequesting is
            // cleared.
            InitializePurchasing();
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");

                // Runs before the receipts below are applied.
                if (OnRestoreCompleted != null)
                {
                    OnRestoreCompleted();
                }

                //  Enable reward content
                foreach (Product product in m_StoreController.products.all)
                {
                    // A receipt for the remove-ads product turns off interstitial and banner ads;
                    // other products are ignored here.
                    if (product.hasReceipt)
                    {
                       switch(product.definition.id)
                        {
                            case RemoveAdsKey:
                                {
                                    FMod.Ads.EnableInterAndBanner = false;
                                }break;
                        }
                    }
                }
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }

        // Cleared right away, before Apple's asynchronous restore callback arrives.
        IsRequesting = false;
    }

    //  
    // --- IStoreListener
    //

    public bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        // Initialization ending also ends a request started by a buy made before initialization.
        IsRequesting = false;
        IsProcessInit = false;

        if(OnInitComplete != null)
        {
            OnInitComplete();
        }
    }

    public string GetLocalPrice(string id)
    {
        // An empty string is returned until the store is initialized.
        if (m_StoreController != null)
        {
            return m_StoreController.products.WithID(id).metadata.localizedPriceString;
        }

        return string.Empty;
    }

    /// <summary>
    /// Called when Unity IAP encounters an unrecoverable initialization error.
    ///
    /// Note that this will not be called if Internet is unavailable; Unity IAP
    /// will attempt initialization until it becomes available.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);

        IsRequesting = false;
        IsProcessInit = false;
    }

    /// <summary>
    /// Called when a purchase completes
    /// 
    /// May be called at any time after OnInitialized().
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = true;

        if (validPurchase)
        {
            // Receives the product id of every processed purchase, including restored ones,
            // whatever started it.
            if (OnPurchasingComplete != null)
            {
                OnPurchasingComplete(args.purchasedProduct.definition.id);
            }

            if (OnBuyCompleted != null)
            {
                OnBuyCompleted();
            }
        }

        IsRequesting = false;

        // Complete tells Unity IAP the purchase is finished and need not be delivered again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Called when a purchase fails.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id, not the definition id used elsewhere.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

        if (OnBuyFailed != null)
        {
            OnBuyFailed();
        }

        IsRequesting = false;
    }
}
