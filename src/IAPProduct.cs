/*
 * Describes one purchasable item for the inspector: a store product ID, an index and a Unity IAP
 * product type. IAPManager reads ProductId and PType from each entry when it builds its store
 * configuration.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
/// <summary>
/// Serializable so the private fields can be edited as array entries in IAPManager's inspector.
/// </summary>
[Serializable]
public class IAPProduct
{
    [SerializeField]
    private string productId;
    [SerializeField]
    private int productIndex;
    [SerializeField]
    private ProductType pType;

    /// <summary>
    /// The setters are private, so after construction or deserialization the values can only be
    /// read.
    /// </summary>
    public IAPProduct(string id, int productIndex, ProductType type)
    {
        ProductId = id;
        PType = type;
        ProductIndex = productIndex;
    }

    public string ProductId
    {
        get
        {
            return productId;
        }

        private set
        {
            productId = value;
        }
    }

    public ProductType PType
    {
        get
        {
            return pType;
        }

        private set
        {
            pType = value;
        }
    }

    public int ProductIndex
    {
        get
        {
            return productIndex;
        }

        private set
        {
            productIndex = value;
        }
    }
}
