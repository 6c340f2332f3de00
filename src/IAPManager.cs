/*
 * Sells three products through Unity IAP and turns each verified purchase into a game event. Start
 * builds a configuration with the products and initialises purchasing asynchronously. Once
 * OnInitialized stores the controller and extensions, purchases and restores can proceed. A
 * purchase arrives in ProcessPurchase, where the receipt is checked with the cross-platform
 * validator before the matching EventMgr event is sent, so reward code listens for those events
 * instead of calling this class. checkIsSubcripted reads the stored receipt of the no-ads product
 * to report whether it is in the purchased state.
 */
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine;

public class IAPManager : MonoBehaviour, IStoreListener
{
    // Unity IAP objects 
    private IStoreController controller;
    /// <summary>
    /// Both stay null until OnInitialized; IsInitialized treats either one being null as not ready.
    /// </summary>
    private IExtensionProvider extensions;

    //productId
    public const string INAPP_ID = "noads";
    /// <summary>
    /// Product identifiers used both when registering products and as the case labels in
    /// ProcessPurchase.
    /// </summary>
    public const string AddLife = "addlife";
    public const string DoubleCoin = "doublecoin";

    private ConfigurationBuilder builder;

    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        InitializePurchasing();
    }

    public void InitializePurchasing()
    {
        // Once OnInitialized has run, further calls return at once.
        if (IsInitialized())
        {
            return;
        }
        builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general
        // identifier with its store-specific identifiers.
        builder.AddProduct(INAPP_ID, ProductType.Consumable);
        // All three are registered as consumables, so each can be bought again.
        builder.AddProduct(AddLife, ProductType.Consumable);
        builder.AddProduct(DoubleCoin, ProductType.Consumable);
        // Initialisation is asynchronous; the result arrives later in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return controller != null && extensions != null;
    }

    #region IStoreListener
    // IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAP: Initialized successfully");
        this.controller = controller;
        this.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// A purchase needs finished initialisation and a product the store marks available. In every
    /// other case the call only logs and sends no event.
    /// </summary>
    public void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            Product product = controller.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect ProcessPurchase(...) or OnPurchaseFailed(...) to be called.
                controller.InitiatePurchase(product);

            }
            // Otherwise ...
            else
            {
                // ... report the unavailability of the product.
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// A receipt is accepted only if validation does not throw and every product ID it lists equals
    /// the purchased product. For example, a receipt listing addlife for a doublecoin purchase is
    /// rejected and no event is sent.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // An item was purchased. Check receipt for validity.
        bool validPurchase = true;

        // Unity IAP's receipt validation is based on Apple's early proof of concept sample. It has not been updated to handle the most recent versions of Apple's receipt format.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        // Validate throws IAPSecurityException for a receipt that fails the check; other exception
        // types are not caught here.
        try
        {
            // On Google Play, result will have a single product Id. On Apple stores, receipts contain multiple products.
            // For informational purposes, the validator result contains the processed receipt.
            var result = validator.Validate(e.purchasedProduct.receipt);
            // For now, we just log whether we're able to validate the receipt.

            Debug.Log("Receipt is valid. Contents:");
            // One mismatching entry is enough to reject the purchase.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                if (productReceipt.productID != e.purchasedProduct.definition.id)
                {
                    Debug.Log("Invalid receipt data");
                    validPurchase = false;
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }
        if (validPurchase)
        {
            // An ID matching none of the cases falls through, so no event is sent.
            switch (e.purchasedProduct.definition.id)
            {
                case INAPP_ID:
                    //购买成功 可以模拟购买成功后回调函数（保证模拟购买和真实购买逻辑一样）
                    buySuccess();
                    break;
                case AddLife:
                    //购买成功 可以模拟购买成功后回调函数（保证模拟购买和真实购买逻辑一样）
                    buyLife();
                    break;
                case DoubleCoin:
                    //购买成功 可以模拟购买成功后回调函数（保证模拟购买和真实购买逻辑一样）
                    buyDoubleCoin();
                    break;
            }
        }
        // Complete is returned for accepted and rejected receipts alike, so the store treats this
        // transaction as finished either way.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product p, PurchaseFailureReason r)
    {
        // storeSpecificId is logged; no store-specific IDs are given when products are added, so
        // it is the general ID.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", p.definition.storeSpecificId, r));
    }
    #endregion

    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.tvOS)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = extensions.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions(OnTransactionsRestored);
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Only logs the outcome; any restored items come back through ProcessPurchase.
    /// </summary>
    void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored " + success);
    }


    public void myBuy(string productId)
    {
        // Results arrive later as the events below, not as a return value.
        BuyProductID(productId);
    }

    #region 购买回调
    //购买成功
    void buySuccess()
    {
        print("buy Noads success---------------------");
        // The event carries no payload; listeners learn only that the no-ads product was bought.
        Singleton.Instance.m_EventMgr.DisEvent(EventName.BuySubscriptionSucess, null);
    }

    void buyLife()
    {
        print("buyLife success---------------------");
        // Sent with a null payload, like the other purchase events.
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AddLifeCallBack, null);
    }

    void buyDoubleCoin()
    {
        print("buyDoubleCoin success---------------------");
        Singleton.Instance.m_EventMgr.DisEvent(EventName.DoubleCoinCallBack, null);
    }
    #endregion

    #region 订阅功能查询
    /// <summary>
    /// Returns true only when the no-ads product has a receipt that validates and whose first entry
    /// is a Google Play receipt in the Purchased state. A missing controller, an empty receipt or
    /// any exception gives false.
    /// </summary>
    public bool checkIsSubcripted()
    {
        try
        {
            if (controller != null)
            {

                Product proNoads = controller.products.WithID(INAPP_ID);

                var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
                UnityEngine.Purchasing.Security.IPurchaseReceipt[] receiptarray = null;

                if (proNoads != null && !string.IsNullOrEmpty(proNoads.receipt))
                {
                    receiptarray = validator.Validate(proNoads.receipt);
                }
                else
                {
                    return false;
                }

                // Only the first validated entry is checked; a receipt of another type becomes
                // null through the cast and counts as not purchased.
                return isSubscriptionActive(receiptarray[0] as GooglePlayReceipt);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
        return false;
    }

    /// <summary>
    /// A null receipt gives false, and so does any purchase state other than Purchased.
    /// </summary>
    public bool isSubscriptionActive(GooglePlayReceipt googleReceipt)
    {
        bool isSubscribed = false;

        GooglePlayReceipt receiptData = googleReceipt as GooglePlayReceipt;
        if (receiptData != null && receiptData.purchaseState == GooglePurchaseState.Purchased)
        {
            isSubscribed = true;
        }
        return isSubscribed;
    }
    #endregion

}
