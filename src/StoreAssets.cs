using System.Collections.Generic;
using Soomla.Store;

/// <summary>
/// The store's catalogue: the "vc" currency, the characters bought with it and the ad removal
/// bought through the market.
/// </summary>
public class StoreAssets : IStoreAssets
{
    const int NUMBER_OF_CHARACTERS = 8;

    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[] { new VirtualCurrency("Rubies", "", "vc") };
    }

    public VirtualGood[] GetGoods()
    {
        List<VirtualGood> goods = new List<VirtualGood>();
        for (int i = 0; i < NUMBER_OF_CHARACTERS; i++)
        {
            goods.Add(new LifetimeVG("char" + i, "", "char" + i, new PurchaseWithVirtualItem("vc", GlobalData.playerPrice)));
        }
        goods.Add(new LifetimeVG("Remove Ads", "", ".removead", new PurchaseWithMarket(".removead", 0.99)));
        return goods.ToArray();
    }
}
