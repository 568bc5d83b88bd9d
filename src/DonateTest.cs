/*
 * Sells in-app products through Unity IAP and applies their rewards. Start registers each id in
 * magazineItems as a consumable Google Play product, but only while no store controller exists
 * yet. The store then calls OnInitialized with the controller. ByuPurchase starts a purchase by
 * index, and ProcessPurchase credits money or unlocks a feature according to that same index. The
 * controller, extension provider and in-progress flag are static, so every instance shares them
 * and they outlive the scene that created them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class DonateTest : MonoBehaviour, IStoreListener
{
    private static IStoreController m_Controller;
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Set when a purchase starts and cleared in ProcessPurchase or OnPurchaseFailed; while it is
    /// set, ByuPurchase ignores new requests.
    /// </summary>
    private static bool m_PurchaseInProgress;
    public string googleKey;
    public List<string> magazineItems;
    private int selectId;
    public GameObject noAdButton;
    public GameObject unrealButton;

    void Start()
    {
        // Both static references stay null until the first successful initialization, so any later
        // Start call skips building the store.
        if (m_Controller == null && m_StoreExtensionProvider == null)
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(googleKey);
            for (int i = 0; i < magazineItems.Count; i++)
            {
                builder.AddProduct(magazineItems[i], ProductType.Consumable, new IDs {
                  {magazineItems[i],"GooglePlay"}
                });
            }
            UnityPurchasing.Initialize(this, builder);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_StoreExtensionProvider = extensions;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Only the product at selectId is rewarded; any other purchased product still reaches the
        // end of the method and is reported Complete.
        if (String.Equals(e.purchasedProduct.definition.id, magazineItems[selectId], StringComparison.Ordinal))
        {
            // Index 5 adds 10000 money, 0 adds 2000, 1 adds 1200 and 2 adds 600, refreshing the
            // money display each time. Index 3 sets the no-ads flag and 4 the unreal unlock, each
            // hiding its button; any other index grants nothing.
            if(selectId == 5)
            {
                PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 10000);
                MagazineController.RefrashMoneyAfterAD();
            }
            if (selectId == 0)
            {
                PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 2000);
                MagazineController.RefrashMoneyAfterAD();
            }
            if (selectId == 1)
            {
                PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 1200);
                MagazineController.RefrashMoneyAfterAD();
            }
            if (selectId == 2)
            {
                PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 600);
                MagazineController.RefrashMoneyAfterAD();
            }
            if(selectId == 3)
            {
                PrefManager.SetPref(PrefManager.NoAD, 1);
                noAdButton.SetActive(false);
            }
            if (selectId == 4)
            {
                PrefManager.SetPref(PrefManager.IsUnrealUnlock, 1);
                unrealButton.SetActive(false);
            }
        }

        m_PurchaseInProgress = false;
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        m_PurchaseInProgress = false;
    }

    private bool IsInitialized()
    {
        return m_Controller != null && m_StoreExtensionProvider != null;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // No case takes any action, so IsInitialized stays false and ByuPurchase keeps doing
        // nothing.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Ignore this error.
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                break;
        }
    }

    public void ByuPurchase(int id)
    {
        // Before initialization has completed, the call does nothing.
        if (IsInitialized())
        {
            if (m_PurchaseInProgress)
            {
                return;
            }

            selectId = id;
            // The same index picks from the store's product list here and from magazineItems in
            // ProcessPurchase, so both must list the products in the same order for the purchase
            // to be credited.
            m_Controller.InitiatePurchase(m_Controller.products.all[selectId]);
            m_PurchaseInProgress = true;
        }
    }
}
