using System;
using System.Collections.Generic;

/// <summary>
/// Purchases through the store adapter. A store purchase grants nothing by itself: its receipt
/// goes to ValidateReceiptMethod (the game server), and only OnReceiptValidationSuccessful fires
/// OnPurchaseSuccess, the one place rewards are granted. Receipts are validated one at a time, in
/// the order the store reported them.
/// </summary>
public class IAPManager
{
    public Action<eIAP> OnPurchaseSuccess;
    public Action<eIAP> OnPurchaseCancelled;
    public Action<eIAP, string> OnPurchaseFailed;
    public Action OnProductsSet;

    /// <summary>
    /// Sends a receipt and its signature to the server, which answers through
    /// OnReceiptValidationSuccessful or OnReceiptValidationFailed.
    /// </summary>
    public Action<string, string> ValidateReceiptMethod;

    private class Receipt
    {
        public eIAP iap;
        public string data;
        public string signature;
    }

    private IAPAdapterGP iapAdapter;
    private Dictionary<eIAP, IAPProduct> products = new Dictionary<eIAP, IAPProduct>();
    private List<Receipt> receipts = new List<Receipt>();
    private bool validating;

    public IAPManager(IAPAdapterGP iapAdapter)
    {
        this.iapAdapter = iapAdapter;
        iapAdapter.Init(this);
    }

    public void PurchaseProduct(eIAP iap)
    {
        iapAdapter.PurchaseProduct(iap);
    }

    /// <summary>
    /// Null until the store has listed the product.
    /// </summary>
    public IAPProduct GetIAPProduct(eIAP iap)
    {
        IAPProduct product;
        products.TryGetValue(iap, out product);
        return product;
    }

    public void ConsumeProduct(eIAP iap)
    {
        iapAdapter.ConsumeProduct(iap);
    }

    public void RestorePurchase()
    {
        iapAdapter.RestorePurchase();
    }

    public void OnProductsLoaded(Dictionary<eIAP, IAPProduct> products)
    {
        this.products = products;
        if (OnProductsSet != null)
            OnProductsSet();
    }

    public void OnStorePurchased(eIAP iap, string receipt, string signature)
    {
        Validate(iap, receipt, signature);
    }

    public void OnStorePurchaseFailed(eIAP iap, string error)
    {
        if (OnPurchaseFailed != null)
            OnPurchaseFailed(iap, error);
    }

    /// <summary>
    /// A restored permanent pack or no-ads that the player already has is not granted again. Any
    /// other purchase the store still holds was never granted, as a grant consumes it.
    /// </summary>
    public void OnStoreRestored(eIAP iap, string receipt, string signature)
    {
        if ((iap == eIAP.permanent_pack || iap == eIAP.noAds) && User.HasIAP(iap))
            return;
        Validate(iap, receipt, signature);
    }

    public void OnReceiptValidationSuccessful()
    {
        // Nothing is waiting for an answer: a late or repeated one changes nothing.
        if (!validating)
            return;
        eIAP iap = TakeReceipt();
        if (OnPurchaseSuccess != null)
            OnPurchaseSuccess(iap);
    }

    /// <summary>
    /// CGame also reports a failure after a success when reading the validated receipt throws;
    /// that purchase is already settled, so the late failure is ignored.
    /// </summary>
    public void OnReceiptValidationFailed()
    {
        if (!validating)
            return;
        eIAP iap = TakeReceipt();
        if (OnPurchaseFailed != null)
            OnPurchaseFailed(iap, "Receipt validation failed");
    }

    private void Validate(eIAP iap, string receipt, string signature)
    {
        receipts.Add(new Receipt { iap = iap, data = receipt, signature = signature });
        ValidateNext();
    }

    private void ValidateNext()
    {
        if (validating || receipts.Count == 0)
            return;
        validating = true;
        if (ValidateReceiptMethod != null)
        {
            ValidateReceiptMethod(receipts[0].data, receipts[0].signature);
        }
        else
        {
            Logger.Log("There is no receipt validation attached!");
            OnReceiptValidationFailed();
        }
    }

    /// <summary>
    /// The next receipt goes out a frame later, so a late answer to this one cannot settle it.
    /// </summary>
    private eIAP TakeReceipt()
    {
        validating = false;
        eIAP iap = receipts[0].iap;
        receipts.RemoveAt(0);
        if (receipts.Count > 0)
            Util.CallWithOneFrameDelay(ValidateNext);
        return iap;
    }
}
