/*
 * Credits in-game cubes when a purchase succeeds: Start subscribes to IAPManager.OnProductBought,
 * turns the bought ID into a Product and passes it to OnPurchaseComplete. That method maps known
 * product IDs to cube amounts in SlippyWallet, logs the purchase to the Facebook and Kochava
 * analytics wrappers, and always steps the UI back.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPCurrencyHandler : MonoBehaviour
{
    void Start ()
    {
        // GetProduct returns null while the store is uninitialized, and OnPurchaseComplete then
        // skips crediting and analytics but still calls GoBack.
        IAPManager.Instance.OnProductBought += id => OnPurchaseComplete (IAPManager.Instance.GetProduct (id));
    }

    public void OnPurchaseComplete (Product product)
    {
        if (product != null)
        {
            // An ID that matches no case credits nothing, yet the purchase is still logged to
            // analytics below.
            switch (product.definition.id)
            {
                case "200gcubes":
                    {
                        Debug.Log ("Bought 200 currency!");
                        SlippyWallet.Instance.AddCubes (200);
                        break;
                    }
                case "500gcubes":
                    {
                        Debug.Log ("Bought 500 currency!");
                        SlippyWallet.Instance.AddCubes (500);
                        break;
                    }
                case "1200gcubes":
                    {
                        Debug.Log ("Bought 1200 currency!");
                        SlippyWallet.Instance.AddCubes (1200);
                        break;
                    }
                case "3500":
                    {
                        Debug.Log ("Bought 3500 currency!");
                        SlippyWallet.Instance.AddCubes (3500);
                        break;
                    }
                case "8000":
                    {
                        Debug.Log ("Bought 8000 currency!");
                        SlippyWallet.Instance.AddCubes (8000);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            FacebookAnalyticsManager.Instance.LogPurchase (product.metadata.localizedPrice, product.metadata.isoCurrencyCode, product.definition.storeSpecificId);
            KochavaManager.Instance.SendEventPurchase (product.definition.storeSpecificId, product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
        }
        // Runs even for a null product, so the UI always steps back after a completed purchase.
        UIController.Instance.GoBack ();
    }

    public void OnPurchaseFailed (Product product, PurchaseFailureReason failReason)
    {
        Debug.Log ("Purchase failed with reason:" + failReason);
    }

}
