/*
 * Keeps the store's products by id and turns the store's answers into DataManager changes and
 * static events. InitStore asks StoreStandIn for the products once, and StoreInitialized fills the
 * dictionary, sets InfoRecieved and reports ads removal and the subscription. A purchase or
 * restore raises OnNeedToHideScreen before the request and OnNeedToUnHideScreen at the start of
 * the answer, whether or not it succeeded. The price and currency lookups read the dictionary, so
 * they need the store's answer first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public enum InAppType
{
    Coins,
    NoAds,
    SubWeek
}

/// <summary>
/// Talks to the store: the four coin packs (the CoinsShopAmmount amounts), ads removal and the
/// weekly subscription. Lives in the Splash scene and is kept across scenes.
/// </summary>
public class InAppManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first Awake; a later copy does not replace it and is not kept across scene
    /// loads.
    /// </summary>
    public static InAppManager instance;

    public static event Action<int> OnBoughtCoins;
    public static event Action OnBoughtAds;
    public static event Action OnBoughtSubscr;
    public static event Action OnNeedToHideScreen;
    public static event Action OnNeedToUnHideScreen;

    // Product ids of the store's catalogue; coin pack i sells CoinsShopAmmount[i].
    private static readonly string[] kCoinsProducts = { "coins_pack_1", "coins_pack_2", "coins_pack_3", "coins_pack_4" };
    private const string kNoAdsProduct = "no_ads";
    private const string kSubWeekProduct = "subscription_week";

    /// <summary>
    /// Coins a member gets to claim each time the store confirms the subscription.
    /// </summary>
    [SerializeField] private int membershipCoins = 300;

    [HideInInspector] public bool InfoRecieved;

    private bool storeAsked;
    private Dictionary<string, Product> products = new Dictionary<string, Product>();

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Asks the store for its products once; DataManager.Init calls it.
    /// </summary>
    public void InitStore()
    {
        if (storeAsked)
        {
            return;
        }
        // Set before the request, so a call made while the answer is still pending also returns
        // early.
        storeAsked = true;
        StoreStandIn.Initialize(StoreInitialized);
    }

    private void StoreInitialized(List<Product> storeProducts)
    {
        // Rebuilt from scratch on each answer; if two products share an id, the later one stays.
        products.Clear();
        foreach (Product p in storeProducts)
        {
            products[p.definition.id] = p;
        }
        InfoRecieved = true;

        DataManager dm = DataManager.instance;
        if (Owned(kNoAdsProduct))
        {
            dm.noAdsBought = true;
        }
        // Reported on every answer with the current subscription state, true or false, while ads
        // removal above can only be turned on here.
        dm.SubscriptionReported(Owned(kSubWeekProduct), membershipCoins);
    }

    private bool Owned(string id)
    {
        Product p;
        // An id the store did not return, or one without a receipt, counts as not owned.
        return products.TryGetValue(id, out p) && p.hasReceipt;
    }

    public decimal GetNumberPriceForInApp(int index)
    {
        // Throws KeyNotFoundException before the store has answered or when the pack is missing
        // from the catalogue; index must be 0 to 3.
        return products[kCoinsProducts[index]].metadata.localizedPrice;
    }

    public string GetISOForInApp(int index)
    {
        return products[kCoinsProducts[index]].metadata.isoCurrencyCode;
    }

    /// <summary>
    /// index picks the coin pack; the other types have one product each.
    /// </summary>
    public void BuyByInAppTypeAndIndex(InAppType type, int index)
    {
        string id;
        switch (type)
        {
            case InAppType.Coins: id = kCoinsProducts[index]; break;
            case InAppType.NoAds: id = kNoAdsProduct; break;
            // SubWeek and any other value fall here.
            default: id = kSubWeekProduct; break;
        }

        if (OnNeedToHideScreen != null)
        {
            OnNeedToHideScreen();
        }
        StoreStandIn.Purchase(id, PurchaseAnswered);
    }

    private void PurchaseAnswered(Product product, bool paid)
    {
        if (OnNeedToUnHideScreen != null)
        {
            OnNeedToUnHideScreen();
        }
        if (!paid)
        {
            Log.Red("IAP: purchase not completed");
            return;
        }

        DataManager dm = DataManager.instance;
        string id = product.definition.id;
        // Set for every paid product, even one whose id none of the branches below handles.
        dm.userPaying = true;
        AnalyticsManager.Instance.LogPurchase(product, (float)product.metadata.localizedPrice);

        // IndexOf gives -1 for the ids that are not coin packs; coins_pack_3, for example, gives 2
        // and so the third amount, 3000 with the shipped settings.
        int pack = Array.IndexOf(kCoinsProducts, id);
        if (pack >= 0)
        {
            int amount = RSettings.GetIntArray("CoinsShopAmmount")[pack];
            // Coins are added before OnBoughtCoins is raised, so listeners already see the new
            // balance.
            dm.curCoins += amount;
            if (OnBoughtCoins != null)
            {
                OnBoughtCoins(amount);
            }
        }
        else if (id == kNoAdsProduct)
        {
            BoughtAds();
        }
        else if (id == kSubWeekProduct)
        {
            BoughtSubscription();
        }
    }

    public void RestorePurchases()
    {
        if (OnNeedToHideScreen != null)
        {
            OnNeedToHideScreen();
        }
        StoreStandIn.Restore(RestoreAnswered);
    }

    private void RestoreAnswered(bool restored)
    {
        if (OnNeedToUnHideScreen != null)
        {
            OnNeedToUnHideScreen();
        }
        if (!restored)
        {
            Log.Red("IAP: nothing restored");
            return;
        }
        // Only ads removal and the subscription are given again, from the receipts held in
        // products; coin packs are not.
        if (Owned(kNoAdsProduct))
        {
            BoughtAds();
        }
        if (Owned(kSubWeekProduct))
        {
            BoughtSubscription();
        }
    }

    private void BoughtAds()
    {
        DataManager.instance.noAdsBought = true;
        if (OnBoughtAds != null)
        {
            OnBoughtAds();
        }
    }

    private void BoughtSubscription()
    {
        DataManager.instance.SubscriptionReported(true, membershipCoins);
        if (OnBoughtSubscr != null)
        {
            OnBoughtSubscr();
        }
    }
}
