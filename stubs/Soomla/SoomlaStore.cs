// Stand-in for Soomla Store (Soomla.Store): the catalogue, the inventory (balances in PlayerPrefs) and
// the store events; the virtual economy works, market billing is unpaid.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static Action OnRestoreTransactionsStarted;
        public static Action<bool> OnRestoreTransactionsFinished;
    }

    public static class SoomlaStore
    {
        // Stand-in only: whether the market bills (false: market purchases fail). Tests set it.
        public static bool marketPays;

        private static Dictionary<string, VirtualItem> catalogue;

        // Takes the catalogue; a second call keeps the first one.
        public static void Initialize(IStoreAssets storeAssets)
        {
            if (catalogue != null)
            {
                return;
            }
            if (storeAssets == null)
            {
                throw new ArgumentNullException("storeAssets");
            }
            Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();
            foreach (VirtualCurrency c in storeAssets.GetCurrencies() ?? new VirtualCurrency[0])
            {
                items[c.ItemId] = c;
            }
            foreach (VirtualGood g in storeAssets.GetGoods() ?? new VirtualGood[0])
            {
                items[g.ItemId] = g;
            }
            catalogue = items;
        }

        // Nothing was ever bought through the market, so nothing is restored.
        public static void RestoreTransactions()
        {
            StoreEvents.OnRestoreTransactionsStarted?.Invoke();
            StoreEvents.OnRestoreTransactionsFinished?.Invoke(true);
        }

        // Stand-in only (tests): forgets the catalogue, marketPays and the event handlers (balances
        // stay in PlayerPrefs).
        public static void Reset()
        {
            catalogue = null;
            marketPays = false;
            StoreEvents.OnCurrencyBalanceChanged = null;
            StoreEvents.OnGoodBalanceChanged = null;
            StoreEvents.OnItemPurchased = null;
            StoreEvents.OnMarketPurchase = null;
            StoreEvents.OnRestoreTransactionsStarted = null;
            StoreEvents.OnRestoreTransactionsFinished = null;
        }

        internal static VirtualItem Find(string itemId)
        {
            VirtualItem item;
            if (catalogue == null || itemId == null || !catalogue.TryGetValue(itemId, out item))
            {
                throw new VirtualItemNotFoundException(itemId);
            }
            return item;
        }
    }

    public static class StoreInventory
    {
        public static int GetItemBalance(string itemId)
        {
            return KeyValueStorage.GetInt(BalanceKey(SoomlaStore.Find(itemId)));
        }

        public static void GiveItem(string itemId, int amount)
        {
            Change(SoomlaStore.Find(itemId), amount);
        }

        public static void TakeItem(string itemId, int amount)
        {
            Change(SoomlaStore.Find(itemId), -amount);
        }

        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem item = SoomlaStore.Find(itemId) as PurchasableVirtualItem;
            if (item == null)
            {
                throw new VirtualItemNotFoundException(itemId);
            }
            // A lifetime good already owned is not sold again.
            if (item is LifetimeVG && GetItemBalance(itemId) >= 1)
            {
                return;
            }

            PurchaseWithVirtualItem withItem = item.PurchaseType as PurchaseWithVirtualItem;
            PurchaseWithMarket withMarket = item.PurchaseType as PurchaseWithMarket;
            if (withItem != null)
            {
                VirtualItem price = SoomlaStore.Find(withItem.TargetItemId);
                if (GetItemBalance(price.ItemId) < withItem.Amount)
                {
                    throw new InsufficientFundsException(itemId);
                }
                Change(price, -withItem.Amount);
                Change(item, 1);
                StoreEvents.OnItemPurchased?.Invoke(item, "");
            }
            else if (withMarket != null && SoomlaStore.marketPays)
            {
                // Given first, so the handlers already see the new balance.
                Change(item, 1);
                StoreEvents.OnMarketPurchase?.Invoke(item, "", new Dictionary<string, string>());
                StoreEvents.OnItemPurchased?.Invoke(item, "");
            }
            else
            {
                // Market billing is not paid here: nothing is given.
                throw new MarketPurchaseException(withMarket != null ? withMarket.ProductId : itemId);
            }
        }

        private static string BalanceKey(VirtualItem item)
        {
            return "balance." + item.ItemId;
        }

        // Adds delta (clamped at 0, and at 1 for a lifetime good) and raises the balance event.
        private static void Change(VirtualItem item, int delta)
        {
            int old = KeyValueStorage.GetInt(BalanceKey(item));
            int balance = Math.Max(0, old + delta);
            if (item is LifetimeVG)
            {
                balance = Math.Min(balance, 1);
            }
            KeyValueStorage.SetInt(BalanceKey(item), balance);

            if (item is VirtualCurrency)
            {
                StoreEvents.OnCurrencyBalanceChanged?.Invoke((VirtualCurrency)item, balance, balance - old);
            }
            else if (item is VirtualGood)
            {
                StoreEvents.OnGoodBalanceChanged?.Invoke((VirtualGood)item, balance, balance - old);
            }
        }
    }
}
