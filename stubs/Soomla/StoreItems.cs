// Stand-in for Soomla Store (Soomla.Store): the catalogue types, purchase types and store exceptions.
using System;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
    }

    public abstract class VirtualItem
    {
        public string ItemId { get; private set; }
        public string Name { get; set; }

        /// <summary>
        /// Drops the description; Soomla's VirtualItem keeps it as its Description.
        /// </summary>
        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            ItemId = itemId;
        }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType { get; private set; }

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    // Bought once and kept: its balance stays at most 1.
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public abstract class PurchaseType
    {
    }

    // Priced in a currency (or good) of the catalogue.
    public class PurchaseWithVirtualItem : PurchaseType
    {
        public string TargetItemId { get; private set; }
        public int Amount { get; private set; }

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }
    }

    // Paid through the app market (unpaid here unless SoomlaStore.marketPays).
    public class PurchaseWithMarket : PurchaseType
    {
        public string ProductId { get; private set; }

        /// <summary>
        /// Drops the price; Soomla's PurchaseWithMarket keeps it in the MarketItem it builds.
        /// </summary>
        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
        }
    }

    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string itemId)
            : base("virtual item not found: " + itemId)
        {
        }
    }

    public class InsufficientFundsException : Exception
    {
        public InsufficientFundsException(string itemId)
            : base("insufficient funds for: " + itemId)
        {
        }
    }

    public class MarketPurchaseException : Exception
    {
        public MarketPurchaseException(string productId)
            : base("the market refused the purchase of: " + productId)
        {
        }
    }
}
