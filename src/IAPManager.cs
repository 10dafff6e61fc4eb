/*
 * Runs Unity IAP as a scene singleton and acts as its IStoreListener. Start subscribes to the
 * social login event, and only a successful login calls Initialize, which registers every
 * inspector-configured IAPProduct and starts UnityPurchasing. Unity IAP then calls OnInitialized,
 * whose stored controller and extensions make IsInitialized true and unlock PurchaseProduct,
 * GetProduct and RestorePurchases; before that they only log and return. Completed purchases come
 * back through ProcessPurchase, which forwards the product ID to OnProductBought subscribers such
 * as the currency handler.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using System;

public class IAPManager : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Raised once the store is ready, with the controller's product collection.
    /// </summary>
    public Action<ProductCollection> OnIAPStoreInitialized;
    /// <summary>
    /// Raised with the bought product's definition ID from ProcessPurchase.
    /// </summary>
    public Action<string> OnProductBought;

    public static IAPManager Instance;
    ConfigurationBuilder storeBuilder;
    IStoreController storeController;
    IExtensionProvider storeExtensions;
    [SerializeField]
    IAPProduct[] products;

    private void Awake ()
    {
        Instance = this;
    }

    void Start ()
    {
        DraraLix.Core.EventContainer.Instance.OnSocialLogin += OnSocialLogin;
    }

    void OnSocialLogin (bool success)
    {
        if (success)
            Initialize ();
    }

    /// <summary>
    /// Returns early once initialized; otherwise each entry in products is added with its ID and
    /// type before UnityPurchasing.Initialize, whose result arrives through OnInitialized or
    /// OnInitializeFailed.
    /// </summary>
    private void Initialize ()
    {

        if (IsInitialized ())
            return;

        storeBuilder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
        for (int i = 0; i < products.Length; i++)
            storeBuilder.AddProduct (products[i].ProductId, products[i].PType);
        UnityPurchasing.Initialize (this, storeBuilder);
    }

    /// <summary>
    /// Both references are set only in OnInitialized.
    /// </summary>
    private bool IsInitialized ()
    {
        return storeController != null && storeExtensions != null;
    }

    public void PurchaseProduct (string productId)
    {
        if (!IsInitialized ())
        {
            Debug.Log ("IAPManager not initalised! Purchased cancelled...");
            return;
        }
        Debug.Log ("Trying to buy product with ID: " + productId);

        // WithID returns null for an ID the store does not know; that case and products not
        // available to purchase are logged instead of purchased.
        Product product = storeController.products.WithID (productId);
        if (product != null && product.availableToPurchase)
        {
            Debug.Log ("Product available for purchase");
            storeController.InitiatePurchase (product);
        }
        else
        {
            Debug.Log ("Failed to buy product: " + productId + ", either is not found or is not available for purchase");
        }
    }

    public Product GetProduct (string productId)
    {
        if (!IsInitialized ())
        {
            Debug.Log ("IAPManager not initalised! Product lookup cancelled...");
            return null;
        }
        return storeController.products.WithID (productId);
    }

    /// <summary>
    /// Needs an initialized store; the platform check puts iOS and macOS players on the started
    /// path and logs every other platform as unsupported.
    /// </summary>
    public void RestorePurchases ()
    {
        if (!IsInitialized ())
        {
            Debug.Log ("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log ("RestorePurchases started ...");
        }
        else
        {
            Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    #region IStoreListener implementation
    public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        storeExtensions = extensions;

        if (OnIAPStoreInitialized != null)
        {
            OnIAPStoreInitialized (storeController.products);
        }
    }

    public void OnInitializeFailed (InitializationFailureReason error)
    {
        Debug.LogError (error);
    }

    /// <summary>
    /// Returning Complete tells Unity IAP the transaction is finished; the currency is granted
    /// synchronously by OnProductBought subscribers before this returns.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
    {
        Debug.Log ("Purchase completed: " + e.purchasedProduct.definition.id);
        if (OnProductBought != null)
            OnProductBought (e.purchasedProduct.definition.id);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed (Product product, PurchaseFailureReason reason)
    {
        Debug.Log ("Purchase of product " + product.definition.id + " failed with reason: " + reason);
    }
    #endregion
}
