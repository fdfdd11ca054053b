/*
 * Sets up Unity IAP and runs purchases, with state held in static fields. Initialize registers
 * every id listed in the JSON resource as a consumable and passes a StoreListener, which stores
 * the controller and answers through the saved initialize callback. PurchaseProduct saves its
 * callback and starts the purchase. The listener then sends the receipt to
 * ServerCommManager.VerifyPurchase with that callback, or reports the failure to it. Only one
 * purchase callback is held, so a new purchase replaces the old one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases over Unity IAP. The products are Resources/Data/IapProducts; a paid purchase's
/// receipt goes to the game server, whose reply (the granted "data") is the purchase's answer.
/// </summary>
public static class VirtualStoreManager
{
    private static IStoreController controller;
    private static Action<bool, Dictionary<string, object>> initializeCallback;
    private static Action<bool, Dictionary<string, object>> purchaseCallback;

    private class StoreListener : IStoreListener
    {
        public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
        {
            controller = _controller;
            initializeCallback(true, null);
        }

        public void OnInitializeFailed(InitializationFailureReason _error)
        {
            initializeCallback(false, Error(_error.ToString()));
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _e)
        {
            // The callback is read once and handed to the server call, so a later PurchaseProduct
            // that replaces purchaseCallback does not change who gets this reply.
            Action<bool, Dictionary<string, object>> callback = purchaseCallback;
            ServerCommManager.VerifyPurchase(_e.purchasedProduct.definition.id, _e.purchasedProduct.receipt, callback);
            // Complete tells Unity IAP the purchase is finished as soon as the receipt is passed
            // on, without waiting for the server's reply.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product _product, PurchaseFailureReason _reason)
        {
            purchaseCallback(false, Error(_reason.ToString()));
        }
    }

    private static Dictionary<string, object> Error(string _reason)
    {
        // Every failure takes this shape, e.g. {"error": "IAP_FAIL", "desc": "NotInitialized"}.
        return new Dictionary<string, object> { { "error", "IAP_FAIL" }, { "desc", _reason } };
    }

    public static void Initialize(Action<bool, Dictionary<string, object>> _callback)
    {
        initializeCallback = _callback;
        if (controller != null)
        {
            _callback(true, null);
            return;
        }
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // The resource must be a JSON object whose "products" is a list of id strings; otherwise
        // these casts throw.
        var products = (Dictionary<string, object>)MiniJSON.Json.Deserialize(Resources.Load<TextAsset>("Data/IapProducts").text);
        foreach (object id in (List<object>)products["products"])
        {
            builder.AddProduct((string)id, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(new StoreListener(), builder);
    }

    public static void PurchaseProduct(string _productId, Action<bool, Dictionary<string, object>> _callback)
    {
        if (controller == null)
        {
            // This fails without storing the callback, so the previous purchase's callback stays
            // in place.
            _callback(false, Error("NotInitialized"));
            return;
        }
        purchaseCallback = _callback;
        controller.InitiatePurchase(_productId);
    }
}
