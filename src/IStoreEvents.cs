/*
 * Passes store events into the game. A balance change is copied to PlayerPrefs under the item's
 * id, a purchase paid with a virtual item is reported to analytics by name, and the ".removead"
 * market purchase turns ads off and hides its button. The three purchase handlers are subscribed
 * while the component is enabled. The restore handlers, which show and hide the progress bar, are
 * added only by InitializeRestoreTransactionEvents, while OnDisable removes all five, since
 * removing a handler that was never added does nothing.
 */
using System.Collections.Generic;
using com.ralvetro.services.Analytics;
using Soomla.Store;
using Unity.Lang;
using UnityEngine;

/// <summary>
/// Handles the store's events; reached through Singleton&lt;IStoreEvents&gt;.
/// </summary>
public class IStoreEvents : MonoBehaviour
{
    void OnEnable()
    {
        StoreEvents.OnGoodBalanceChanged += OnGoodBalanceChanged;
        StoreEvents.OnItemPurchased += OnItemPurchased;
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
    }

    void OnDisable()
    {
        StoreEvents.OnGoodBalanceChanged -= OnGoodBalanceChanged;
        StoreEvents.OnItemPurchased -= OnItemPurchased;
        StoreEvents.OnMarketPurchase -= OnMarketPurchase;
        StoreEvents.OnRestoreTransactionsStarted -= OnRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
    }

    /// <summary>
    /// Removed first, so calling it on every restore adds each handler once.
    /// </summary>
    public void InitializeRestoreTransactionEvents()
    {
        StoreEvents.OnRestoreTransactionsStarted -= OnRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
        StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
        StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
    }

    /// <summary>
    /// IStore.IsPurchased reads the balance written here.
    /// </summary>
    void OnGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
    {
        Utils.SetInt(good.ItemId, balance);
    }

    void OnItemPurchased(PurchasableVirtualItem item, string payload)
    {
        // Only purchases paid with a virtual item are reported; market purchases are handled in
        // OnMarketPurchase.
        if (item.PurchaseType is PurchaseWithVirtualItem)
        {
            AnalyticsService.ReportCharacterPurchase(item.Name);
        }
    }

    void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
    {
        if (item.ItemId == ".removead")
        {
            AdExpert.CheckToRemoveAd();
            AnalyticsService.Report("Ad_Remove_Purchased");

            // The remove-ad button is hidden only while a PurchaseSceneManager instance exists.
            if (PurchaseSceneManager.instance != null)
            {
                PurchaseSceneManager.instance.CheckToHideRemoveAdButton();
            }
        }
    }

    void OnRestoreTransactionsStarted()
    {
        // The callback does nothing. The bar stays up until the finished event hides it, whether
        // or not the restore succeeded.
        Notification.Notify.ShowProgressBar((bool isShown) => { });
    }

    void OnRestoreTransactionsFinished(bool success)
    {
        Notification.Notify.HideProgressBar();
    }
}
