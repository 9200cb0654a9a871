/*
 * Start asks BillingClient to initialise, and its answer turns the owned store IDs into Product
 * values. The owned list is replaced only on success, and StoreInitialisedEvent is raised with the
 * result either way. Buy and Restore hand callbacks to BillingClient, and each product they report
 * goes through SetOwned. SetOwned adds a product once to the list that Owns reads, and raises
 * StorePurchaseEvent every time, even for a product already owned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// In-app purchases through the app store's billing service. A product's store ID is its name.
/// </summary>
public class StoreManager : Singleton<StoreManager>
{
    public enum Product
    {
        FullVersion
    }

    public event Action<bool> StoreInitialisedEvent;
    public event Action<Product> StorePurchaseEvent;

    List<Product> ownedProducts = new List<Product>();

    void Start()
    {
        // In Start, so that objects enabled with the scene are listening.
        BillingClient.Initialise(HandleInitialised);
    }

    void HandleInitialised(bool success, string[] ownedIDs)
    {
        Debug.Log("Store initialised: " + success);

        if (success)
        {
            // On failure the list keeps what it held, which is empty before any success.
            ownedProducts = GetProducts(ownedIDs);
        }

        if (StoreInitialisedEvent != null)
        {
            StoreInitialisedEvent(success);
        }
    }

    public void Buy(Product product)
    {
        // ToString gives the store ID, so FullVersion is bought as "FullVersion".
        BillingClient.Purchase(product.ToString(), delegate(bool success, string error)
        {
            if (success)
            {
                SetOwned(product);
            }
            else
            {
                Debug.Log(string.Format("Purchase of {0} failed: {1}", product, error));
            }
        });
    }

    public bool Owns(Product product)
    {
        return ownedProducts.Contains(product);
    }

    public void Restore()
    {
        BillingClient.Restore(delegate(string[] restoredIDs)
        {
            foreach (Product product in GetProducts(restoredIDs))
            {
                SetOwned(product);
            }
        });
    }

    List<Product> GetProducts(string[] productIDs)
    {
        // For example, ["FullVersion", "Other"] gives a list holding only FullVersion.
        List<Product> products = new List<Product>();

        foreach (string id in productIDs)
        {
            Product product;

            // IDs of products this version doesn't sell are skipped.
            if (Enum.TryParse<Product>(id, out product))
            {
                products.Add(product);
            }
        }

        return products;
    }

    void SetOwned(Product product)
    {
        if (!ownedProducts.Contains(product))
        {
            ownedProducts.Add(product);
        }

        if (StorePurchaseEvent != null)
        {
            StorePurchaseEvent(product);
        }
    }
}
