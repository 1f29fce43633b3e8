using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP store listener. The store controller is static, so once set, later instances skip
/// initialization.
/// </summary>
public class PurchaseController : MonoBehaviour, IStoreListener
{
	public static PurchaseController instance;
    /// <summary>
    /// Set only in OnInitialized; it stays null if initialization fails.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    // General product identifiers for the consumable, non-consumable, and subscription products.
    // Use these handles in the code to reference which product to purchase. The
    // kProductIDSubscription has custom Apple and Google identifiers, mapped in AddProduct below.
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";

    public static string kProductIDCoins1 = "com.zennetia.swiporg.coins1";
    public static string kProductIDCoins2 = "com.zennetia.swiporg.coins2";

    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    void Awake ()
    {
        instance = this;
    }

    void Start ()
    {
        // Если мы еще не инициализировали покупки
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Consumables
        builder.AddProduct(kProductIDConsumable, ProductType.Consumable);
        // Every id passed to BuyCoins must be registered here. Otherwise WithID returns null and
        // no purchase starts.
        builder.AddProduct(kProductIDCoins1, ProductType.Consumable);
        builder.AddProduct(kProductIDCoins2, ProductType.Consumable);
        // Non-Consumables
        builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);

        // Subscriptions
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs
    {
        { kProductNameAppleSubscription, AppleAppStore.Name },
        { kProductNameGooglePlaySubscription, GooglePlay.Name },
    });

        UnityPurchasing.Initialize(this, builder);

    }
    private bool IsInitialized()
    {
        // Both are assigned together in OnInitialized; either null means initialization has not
        // succeeded.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyConsumable()
    {
        BuyProductID(kProductIDConsumable);
    }

    public void BuyCoins(string productId)
    {
        BuyProductID(productId);
    }


    public void BuyNonConsumable()
    {
        BuyProductID(kProductIDNonConsumable);
    }


    public void BuySubscription()
    {
        BuyProductID(kProductIDSubscription);
    }


    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            // An unknown or unavailable product starts nothing, and no failure callback fires.
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring.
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
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    //
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Returning Complete ends the transaction, so Unity IAP will not deliver it again. Coins
        // must be granted inside completePurchase.
        MainGameController.instance.completePurchase (args.purchasedProduct.definition.id);
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
    }
    /// <summary>
    /// Returns null before the store is initialized.
    /// </summary>
    public Product GetProduct (string productId)
    {
        if (m_StoreController != null)
        {
            return m_StoreController.products.WithID(productId);
        }

        return null;
    }

    /// <summary>
    /// Empty before initialization or for an unknown id, so callers must handle a missing price.
    /// </summary>
    public string GetProductPrice(string productId)
    {
        
        Product tmpProduct = GetProduct(productId);
        if (tmpProduct != null)
        {
            return tmpProduct.metadata.localizedPriceString;
        }
        return string.Empty;
    }
}
