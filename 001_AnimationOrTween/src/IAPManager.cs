/*
 * Registers the shop, raid and sale products with Unity IAP at start and sends each purchase
 * result back to whoever asked for it. Only one purchase is tracked at a time. StoreIAPDoing or
 * IAPSaleDoing records the product id and the callbacks to use. Buy then starts the store purchase
 * or fails at once. The store's answers (ProcessPurchase, OnPurchaseFailed) clear that record
 * before calling back. Shop and raid buyers get their own actions, while sale offers report
 * through the shared onIAPSaleComplete and onIAPSaleFailed events with the offer passed in.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Store purchases through Unity IAP. Only ProcessPurchase (a paid purchase) grants anything: the shop
/// products are granted here; raidscount50 (UI014_LocalCamp) and the sale offers (UI002_Main) are
/// granted by the caller's completion callback.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager Inst;

    public const string PRODUCT_StoreGold50 = "storegold50";
    public const string PRODUCT_StoreGold500 = "storegold500";
    public const string PRODUCT_StoreGold2500 = "storegold2500";
    public const string PRODUCT_StoreCoin50000 = "storecoin50000";
    public const string PRODUCT_StoreCoin500000 = "storecoin500000";
    public const string PRODUCT_StoreRecover = "storerecover";
    public const string PRODUCT_RaidsCount50 = "raidscount50";

    // UI002_Main.InitSaleIAPList offers, in pairs of one and ten.
    static readonly string[] SaleProducts =
    {
        "darkdragonone", "darkdragonten", "bluedragonone", "bluedragonten", "naturedragonone", "naturedragonten",
        "medusaone", "medusaten", "wickedgiantbeholderone", "wickedgiantbeholderten", "horrificrfreetone",
        "horrificrfreetten", "ragingdarkdragonone", "ragingdarkdragonten", "pearloflifeone", "pearloflifeten",
        "pandorasboxone", "pandorasboxten", "fluorescentbirdone", "fluorescentbirdten"
    };

    /// <summary>
    /// Callers set these; each one is checked for null before it is invoked, so an unset event is
    /// skipped.
    /// </summary>
    public Action onIAPInitComplete;
    public Action onIAPInitFailed;
    public Action<SaleIAPData> onIAPSaleComplete;
    public Action<SaleIAPData> onIAPSaleFailed;

    private IStoreController Controller;
    private IExtensionProvider Extensions;
    /// <summary>
    /// The one purchase in flight: a later StoreIAPDoing or IAPSaleDoing overwrites all four, and
    /// answers for any other id do not match it.
    /// </summary>
    private string PendingID;
    private SaleIAPData PendingSale;
    private Action PendingComplete;
    private Action PendingFailed;

    void Awake()
    {
        Inst = this;
    }

    // The store is set up at start, so the sale and raid pages read its prices before the shop is opened.
    void Start()
    {
        InitializePurchasing();
    }

    public bool IsInitialized()
    {
        // Both are set together in OnInitialized, so a null in either means the store is not ready
        // yet.
        return Controller != null && Extensions != null;
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            // A repeat call after success only reports completion again; the store is not rebuilt.
            if (onIAPInitComplete != null) onIAPInitComplete();
            return;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Every id, shop and sale alike, is registered as Consumable, so each can be bought again
        // and again.
        foreach (string id in new[] { PRODUCT_StoreGold50, PRODUCT_StoreGold500, PRODUCT_StoreGold2500, PRODUCT_StoreCoin50000, PRODUCT_StoreCoin500000, PRODUCT_StoreRecover, PRODUCT_RaidsCount50 })
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        foreach (string id in SaleProducts)
        {
            builder.AddProduct(id, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>The store's price text, or null before initialization or for an unknown product.</summary>
    public string GetlocalizedPrice(string productID)
    {
        Product product = IsInitialized() ? Controller.products.WithID(productID) : null;
        return product != null ? product.metadata.localizedPriceString : null;
    }

    /// <summary>Shop and raid purchases: onComplete runs after a paid purchase, onFailed otherwise.</summary>
    public void StoreIAPDoing(string productID, Action onComplete, Action onFailed)
    {
        // Clearing PendingSale keeps an earlier sale offer from being reported with this purchase.
        PendingSale = null;
        PendingComplete = onComplete;
        PendingFailed = onFailed;
        Buy(productID);
    }

    /// <summary>Sale offers: onIAPSaleComplete/onIAPSaleFailed get the offer back.</summary>
    public void IAPSaleDoing(string productID, SaleIAPData data)
    {
        PendingSale = data;
        PendingComplete = null;
        PendingFailed = null;
        Buy(productID);
    }

    void Buy(string productID)
    {
        PendingID = productID;
        Product product = IsInitialized() ? Controller.products.WithID(productID) : null;
        // An uninitialized store, an unknown id or a product not for sale goes straight to Failed,
        // which calls back before Buy returns.
        if (product != null && product.availableToPurchase)
        {
            Controller.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("IAP BuyProductID FAIL: " + productID);
            Failed(productID);
        }
    }

    void Failed(string productID)
    {
        // A failure for an id other than the one in flight is ignored, so it fires none of the
        // current caller's callbacks.
        if (productID != PendingID) return;
        // The callbacks are copied before the record is cleared, so a callback that starts a new
        // purchase does not have its state wiped. For example, failing "medusaten" calls
        // onIAPSaleFailed with the pending offer, and failing "storegold50" calls the caller's
        // onFailed.
        bool sale = Array.IndexOf(SaleProducts, productID) >= 0;
        SaleIAPData data = PendingSale;
        Action failed = PendingFailed;
        PendingID = null;
        PendingSale = null;
        PendingComplete = null;
        PendingFailed = null;
        if (sale && onIAPSaleFailed != null) onIAPSaleFailed(data);
        else if (!sale && failed != null) failed();
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Controller = controller;
        Extensions = extensions;
        if (onIAPInitComplete != null) onIAPInitComplete();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("IAP OnInitializeFailed: " + error);
        if (onIAPInitFailed != null) onIAPInitFailed();
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string id = args.purchasedProduct.definition.id;
        // A purchase without a receipt grants nothing and is reported as a failure. It is still
        // returned as Complete, so Unity IAP treats it as processed.
        if (!args.purchasedProduct.hasReceipt)
        {
            Failed(id);
            return PurchaseProcessingResult.Complete;
        }
        // These grants do not check PendingID, so a shop purchase delivered while no caller is
        // waiting still credits gold, coin or the recover effect.
        if (id == PRODUCT_StoreGold50) GameMain.saveData.Gold += 50;
        else if (id == PRODUCT_StoreGold500) GameMain.saveData.Gold += 500;
        else if (id == PRODUCT_StoreGold2500) GameMain.saveData.Gold += 2500;
        else if (id == PRODUCT_StoreCoin50000) GameMain.saveData.Coin += 50000;
        else if (id == PRODUCT_StoreCoin500000) GameMain.saveData.Coin += 500000;
        else if (id == PRODUCT_StoreRecover) GameMain.Inst.funcSlimePowerFull();

        // Only a purchase matching the pending id gets its callback and sale data; otherwise data
        // and complete stay null.
        bool pending = id == PendingID;
        SaleIAPData data = pending ? PendingSale : null;
        Action complete = pending ? PendingComplete : null;
        if (pending)
        {
            PendingID = null;
            PendingSale = null;
            PendingComplete = null;
            PendingFailed = null;
        }
        // Sale ids always fire onIAPSaleComplete, passing null data when no matching sale was
        // pending.
        if (Array.IndexOf(SaleProducts, id) >= 0)
        {
            if (onIAPSaleComplete != null) onIAPSaleComplete(data);
        }
        else if (complete != null)
        {
            complete();
        }
        // The save comes after the grants and callbacks, so grants made by the callers' completion
        // callbacks go into the same save.
        GameMain.Inst.Save();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("IAP OnPurchaseFailed: " + product.definition.id + " " + failureReason);
        // Routed through Failed, so a failure for a purchase that is no longer pending is dropped.
        Failed(product.definition.id);
    }
}
