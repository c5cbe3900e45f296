/*
 * Shop window that hides and clears its item list each time it opens, then requests GetShop behind
 * the loading screen. The returned shopData string is parsed, or the inspector's defaultData when
 * the request fails. Every item becomes a clone of sampleItem bound as a ShopSlot. The slots' skus
 * are registered with Bobordo_InAppStore as consumables and with Myket_InAppStore as in-app
 * products, and then the list and title are shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class ShopWindow : Window
{
    public GameObject itemsObjects;
    public static ShopWindow instance { get; private set; }
    public Text shopTitle;

    public RectTransform containerTransform;
    public GameObject sampleItem;

    [Multiline] public string defaultData;

    public override void Awake()
    {
        base.Awake();
        instance = this;
        sampleItem.SetActive(false);
    }


    public void Clear()
    {
        foreach (Transform child in containerTransform.transform)
        {
            // Only clones renamed "#" in Process are removed, so sampleItem and any other children
            // stay.
            if (child != transform)
                if (child.name == "#")
                    Destroy(child.gameObject);
        }
    }

    public override void OnOpen()
    {
        itemsObjects.SetActive(false);
        Clear();

        LoadingSystem.Loading(Load());
    }

    IEnumerator Load()
    {
        var json = JSONNode.Parse("{}");
        json["type"] = "GetShop";
        yield return OrgNetworkManager.IECallApi(json,
            (sucess) =>
            {
                // A null success payload leaves the item list hidden.
                if (sucess != null)
                {
                    var x = sucess as JObject;
                    Process((string) x["shopData"]);
                }
            },
            (faild) =>
            {
                // On a failed request the shop is built from defaultData, so the same parsing
                // rules apply to it.
                Process(defaultData);
            }, true, true, true,20);
    }

    void Process(string text)
    {
        JObject json = JObject.Parse(text);
        var items = (JArray) json["items"];
        List<Bobardo_Product> bobardo_Products = new List<Bobardo_Product>();
        List<Product> products = new List<Product>();
        for (int i = 0; i < items.Count; i++)
        {
            var go = Instantiate(sampleItem);
            go.transform.SetParent(containerTransform);
            go.transform.localScale = Vector3.one;
            go.GetComponent<RectTransform>().localPosition = Vector3.zero;
            go.SetActive(true);
            var slot = go.GetComponent<ShopSlot>();
            slot.Bind((JObject) items[i]);
            // Renaming the clone to "#" marks it for removal by Clear on the next open.
            go.name = "#";
            Bobardo_Product bobordo = new Bobardo_Product();
            bobordo.productId = slot.sku;
            bobordo.type = Bobardo_Product.ProductType.Consumable;

            bobardo_Products.Add(bobordo);

            Product product = new Product();
            product.productId = slot.sku;
            product.type = Product.ProductType.InApp;
            
            products.Add(product);
        }

        // The product arrays are replaced, not appended to, so they list exactly the current
        // shop's skus.
        Bobordo_InAppStore.instance.products = bobardo_Products.ToArray();
        Myket_InAppStore.instance.products = products.ToArray();
        itemsObjects.SetActive(true);
        shopTitle.text = ((string) json["shopTitle"]).ToFarsi();
    }
}
