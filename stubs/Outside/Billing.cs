// Stand-in for the Iranian app-store billing plugins (Cafe Bazaar through Rentetra and Bobordo, Myket, IranApps):
// no store. Every purchase answers unpaid: nothing completes and nothing is granted. Only a test may set
// BillingStandIn.testPays, and then a purchase completes at once.
using System;
using UnityEngine;

public static class BillingStandIn
{
    /// <summary>Nothing in the game sets this; a test may, to have purchases paid.</summary>
    public static bool testPays;

    public static void Purchase(string store, string sku, Action onPurchase)
    {
        Debug.Log(store + ": purchase of " + sku + (testPays ? " paid" : " not completed (unpaid)"));
        if (testPays) onPurchase?.Invoke();
    }

    /// <summary>A paid purchase calls the shop slot's OnBought.</summary>
    public static void Purchase(string store, object slot)
    {
        Purchase(store, slot?.ToString(), () => slot.GetType().GetMethod("OnBought").Invoke(slot, null));
    }
}

public class Bobardo_Product
{
    public enum ProductType { Consumable }
    public string productId;
    public ProductType type;
}

public class Product
{
    public enum ProductType { InApp }
    public string productId;
    public ProductType type;
}

public class Rentetra_InAppStore
{
    public static readonly Rentetra_InAppStore instance = new Rentetra_InAppStore();
    public void StartPurchase(string sku, Action onPurchase) { BillingStandIn.Purchase("Rentetra", sku, onPurchase); }
}

public class Bobordo_InAppStore
{
    public static readonly Bobordo_InAppStore instance = new Bobordo_InAppStore();
    public Bobardo_Product[] products = new Bobardo_Product[0];
    public void Purchase(object slot) { BillingStandIn.Purchase("Bobordo", slot); }
}

public class Myket_InAppStore
{
    public static readonly Myket_InAppStore instance = new Myket_InAppStore();
    public Product[] products = new Product[0];
    public void StartPurchase(string sku, Action onPurchase) { BillingStandIn.Purchase("Myket", sku, onPurchase); }
    public void Purchase(object slot) { BillingStandIn.Purchase("Myket", slot); }
}

namespace Assets.Assets.Scripts
{
    public class IranAppsInAppBillingHelper
    {
        public static readonly IranAppsInAppBillingHelper instance = new IranAppsInAppBillingHelper();
        public void Purchase(object slot) { BillingStandIn.Purchase("IranApps", slot); }
    }
}
