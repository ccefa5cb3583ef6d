using System;
using System.Collections.Generic;

/// <summary>
/// Google Play store adapter. The store knows products by the ids in PlatformData.IAPs, indexed
/// by eIAP; every answer of the billing plugin goes to the IAPManager given to Init.
/// </summary>
public class IAPAdapterGP
{
    private IAPManager manager;

    public void Init(IAPManager manager)
    {
        this.manager = manager;
        Billing.QueryProducts(PlatformData.IAPs, OnProductsLoaded);
    }

    public void PurchaseProduct(eIAP iap)
    {
        Billing.Purchase(PlatformData.IAPs[(int)iap],
            purchase => manager.OnStorePurchased(iap, purchase.originalJson, purchase.signature),
            error => manager.OnStorePurchaseFailed(iap, error));
    }

    public void ConsumeProduct(eIAP iap)
    {
        Billing.Consume(PlatformData.IAPs[(int)iap]);
    }

    /// <summary>
    /// The store returns every purchase it still holds: the non-consumables and any consumable
    /// that was paid but never consumed.
    /// </summary>
    public void RestorePurchase()
    {
        Billing.QueryPurchases(purchases =>
        {
            foreach (var purchase in purchases)
            {
                int index = Array.IndexOf(PlatformData.IAPs, purchase.productId);
                if (index >= 0)
                    manager.OnStoreRestored((eIAP)index, purchase.originalJson, purchase.signature);
            }
        });
    }

    private void OnProductsLoaded(List<BillingProduct> storeProducts)
    {
        var products = new Dictionary<eIAP, IAPProduct>();
        foreach (var product in storeProducts)
        {
            int index = Array.IndexOf(PlatformData.IAPs, product.productId);
            if (index >= 0)
                products[(eIAP)index] = new IAPProduct(product.title, product.description, product.price);
        }
        manager.OnProductsLoaded(products);
    }
}
