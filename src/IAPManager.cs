using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP listener that registers four products by their inspector IDs and applies rewards when
/// the store reports a purchase. The controller and extension fields are static, so a later
/// instance reuses an already initialized store.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager Instance;
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    private bool isAdFree;

    public string noads_item   = string.Empty;
    public string diamonds_item1 = string.Empty;
    public string diamond_item2 = string.Empty;
    public string allbird_item = string.Empty;

    public bool IsAdFree { get { return isAdFree; } }

    void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // The ad-free state comes from the NOADS preference on every start. Re-applying it only
        // writes the same flag again.
        isAdFree = PlayerPrefs.GetInt("NOADS", 0) == 1;

        if (isAdFree)
        {
            this.BuyNoAdsComplete();
        }
        // Initialization is skipped once any instance has received OnInitialized.
        if (m_StoreController == null)
        {
            this.InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        if (this.IsInitialized())
        {
            return;
        }
        // Each product uses the same string as its ID for both the App Store and Google Play, so
        // the IDs must match in both store setups. The diamond packs are consumable and can be
        // bought repeatedly.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // first, add all of our products.
        builder.AddProduct(noads_item, ProductType.NonConsumable, new IDs {
        { noads_item, AppleAppStore.Name },
        { noads_item, GooglePlay.Name }
        });

        builder.AddProduct(allbird_item, ProductType.NonConsumable, new IDs {
        { allbird_item, AppleAppStore.Name },
        { allbird_item, GooglePlay.Name }
        });

        builder.AddProduct(diamonds_item1, ProductType.Consumable, new IDs {
        { diamonds_item1, AppleAppStore.Name },
        { diamonds_item1, GooglePlay.Name }
        });

        builder.AddProduct(diamond_item2, ProductType.Consumable, new IDs {
        { diamond_item2, AppleAppStore.Name },
        { diamond_item2, GooglePlay.Name }
        });

        // Completes asynchronously. Until OnInitialized sets both static fields, BuyProductID and
        // RestorePurchases only log.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId)
    {
        if (this.IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // ... if the Product reference is valid and the Product is available for purchase ...
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                // When the product is unknown or unavailable, a restore is tried instead. That
                // restore does more than log only on Apple platforms.
                this.RestorePurchases();
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        if (!this.IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result +
                    ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    //
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Rewards are granted and Complete is returned in the same call, so the store does not deliver
    /// this purchase again. An unrecognized ID is also marked Complete.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Ordinal comparison, so IDs must match case exactly.
        if (string.Equals(args.purchasedProduct.definition.id, noads_item, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            BuyNoAdsComplete();
        }

        else if (string.Equals(args.purchasedProduct.definition.id, allbird_item, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            BuyPremiumComplete();
        }

        else if (string.Equals(args.purchasedProduct.definition.id, diamonds_item1, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            confirm_buy100();
        }

        else if (string.Equals(args.purchasedProduct.definition.id, diamond_item2, System.StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            confirm_buy1000();
        }

        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public void BuyNoAds()
    {
        this.BuyProductID(noads_item);
    }

    public void BuyNoAdsComplete()
    {
        isAdFree = true;
        PlayerPrefs.SetInt("NOADS", 1);
    }

    public void BuyPremium()
    {
        this.BuyProductID(allbird_item);
    }

    /// <summary>
    /// Premium unlocks every bird and also sets the same NOADS flag as the no-ads product.
    /// </summary>
    public void BuyPremiumComplete()
    {
        isAdFree = true;
        User_Data.Instance.unlock_all_birds();
        PlayerPrefs.SetInt("NOADS", 1);
    }

    public void Buy100diamonds()
    {
        this.BuyProductID(diamonds_item1);
    }

    public void confirm_buy100()
    {
        // The amounts granted are fixed here: 100 for diamonds_item1 and 1000 for diamond_item2.
        User_Data.Instance.diamonds += 100;
        User_Data.Instance.save_progress();
    }

    public void Buy1000diamonds()
    {
        this.BuyProductID(diamond_item2);
    }

    public void confirm_buy1000()
    {
        User_Data.Instance.diamonds += 1000;
        User_Data.Instance.save_progress();
    }
}
