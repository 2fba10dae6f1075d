// Stand-in for the game's Purchaser (in-app purchasing: store prices and purchases). Nobody pays here:
// the store is ready only once a test fills its product list (product id -> price), and every purchase
// fails unless a test's own call to Pay(productId) lets the next purchase of that product succeed.
// Product ids: "gem_pack_0" … "gem_pack_5", the SpecialOffer.SpecialOffers names, "vip_subscription".
using System.Collections.Generic;
using UnityEngine;

public class Purchaser : MonoBehaviour
{
    public interface PurchaserCallbacks
    {
        void OnPurchaseCompleted();
        void OnPurchaseFailed();
    }

    public static Purchaser instance;

    public readonly Dictionary<string, string> products = new Dictionary<string, string>();

    private string paidProduct;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public bool IsInitialized()
    {
        return products.Count > 0;
    }

    public string[] GetGemPackPrices()
    {
        string[] prices = new string[6];
        for (int i = 0; i < prices.Length; i++)
        {
            prices[i] = Price("gem_pack_" + i);
        }
        return prices;
    }

    public string GetSpecialOfferPriceString(SpecialOffer.SpecialOffers offerId)
    {
        return Price(offerId.ToString());
    }

    public string GetVipPriceString()
    {
        return Price("vip_subscription");
    }

    public void OnPurchaseGemPack(PurchaserCallbacks callback, int index)
    {
        Purchase(callback, "gem_pack_" + index);
    }

    public void OnPurchaseSpecialOffer(PurchaserCallbacks callback, SpecialOffer.SpecialOffers offerId)
    {
        Purchase(callback, offerId.ToString());
    }

    /// <summary>A test's own call: the player pays for the next purchase of <paramref name="productId"/>.</summary>
    public void Pay(string productId)
    {
        paidProduct = productId;
    }

    private string Price(string productId)
    {
        string price;
        products.TryGetValue(productId, out price);
        return price;
    }

    private void Purchase(PurchaserCallbacks callback, string productId)
    {
        if (productId == paidProduct && products.ContainsKey(productId))
        {
            paidProduct = null;
            callback.OnPurchaseCompleted();
        }
        else
        {
            callback.OnPurchaseFailed();
        }
    }
}
