/*
 * Implements the Unity IAP custom store interface: Initialize keeps the callback the purchasing
 * system hands over, and the product retrieval, purchase and transaction-finishing members have
 * empty bodies.
 */
using System.Collections.ObjectModel;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class IAPStoreManager : IStore
{
    private IStoreCallback storeCallback;

    public void Initialize(IStoreCallback callback)
    {
        storeCallback = callback;
    }

    public void RetrieveProducts(ReadOnlyCollection<ProductDefinition> products)
    {

    }

    public void Purchase(ProductDefinition product, string developerPayload)
    {
    
    }

    public void FinishTransaction(ProductDefinition product, string transactionId)
    {

    }
}
