/*
 * Wraps Unity Purchasing for the shop and the in-game bonus menu, selling the consumable products
 * listed in magazineItems. InitializePurchasing registers the products, and Unity Purchasing calls
 * back OnInitialized, which stores the controller and extension provider in static fields shared
 * by every Purchaser. Buying and price loading do nothing until both are set. BuyConsumable starts
 * a store purchase; the store then calls ProcessPurchase, which validates the receipt and credits
 * coins or experience through PrefManager. It picks the in-game or the shop refresh path by
 * whether bonusMenu is assigned. LoadStingItemsDonate copies localized prices into prefs for
 * display.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so a controller set by one instance is used by every instance, including instances
    /// in scenes loaded later.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    /// <summary>
    /// Order matters: indices 0-3 are coin packs and 4-6 are experience packs, and price loading
    /// reads the first seven entries.
    /// </summary>
    public List<string> magazineItems;
    public GameObject noAdButton;
    public GameObject unrealButton;

    // other scripts
    public GameBonusMenuController bonusMenu; // only for in-game
    public SubMagazineXMLLoader magazine; // only for magazine 
    public MagazineDonateController magazineDonate; // only for magazine 
    public BuyButtonController buyButton; // only for magazine
    
    /// <summary>
    /// Runs on each Purchaser's start; MagazineController.LoadParametrs also calls
    /// InitializePurchasing.
    /// </summary>
    void Start()
    {
        InitializePurchasing();
    }

    public void InitializePurchasing() 
    {

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Each product id doubles as its Google Play id, and every product is consumable so it can
        // be bought again.
        for (int i = 0; i < magazineItems.Count; ++i)
        {
            builder.AddProduct(magazineItems[i], ProductType.Consumable, new IDs
            {
                { magazineItems[i], GooglePlay.Name },
            });
        }
        // Completion is asynchronous and arrives through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public IEnumerator LoadStingItemsDonate()
    {
        // Rechecks the "ERROR" marker, since the coroutine may start after prices were already
        // stored.
        if (PrefManager.GetStringPref(PrefManager.stringItemDonate, 6) == "ERROR")
        {
			// A single 10-second budget, summed from frame deltas, covers both waiting for the
			// store and writing prices. For example, if initialization takes 8 seconds, the
			// remaining 2 seconds must cover the seven price writes; any slots not reached are
			// left unwritten.
			float time = 0;
			while (!IsInitialized ()) 
			{
				time += Time.deltaTime;
				if (time > 10) 
				{
					yield break;
				}
				yield return new WaitForEndOfFrame ();
			}

            // Writes one price per frame into slots 0-6, in the same order as magazineItems.
            for (int i = 0; i < 7; ++i)
            {
				time += Time.deltaTime;
				if (time > 10) 
				{
					yield break;
				}
				// Reads store metadata, so each of the first seven ids must be a product the store
				// returned.
				PrefManager.SetPref (PrefManager.stringItemDonate, i, m_StoreController.products.WithID (magazineItems [i]).metadata.localizedPriceString);
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// id indexes magazineItems, so 0-3 buy coins and 4-6 buy experience. The reward is granted
    /// later, in ProcessPurchase.
    /// </summary>
    public void BuyConsumable(int id)
    {
        BuyProductID(magazineItems[id]);
    }

    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        try
        {
            // An uninitialized store, an unknown id or an unavailable product makes this return
            // without a purchase or any message, and any exception thrown here is discarded.
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    m_StoreController.InitiatePurchase(product);
                }
            }
        }
        catch (Exception)
        {
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        // From here IsInitialized returns true, which unblocks buying and the price coroutine.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// The references stay null, so buys are ignored and price loading stops after its timeout.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }


    /// <summary>
    /// Returns Complete in every case, including a rejected receipt, so the store does not deliver
    /// the same purchase again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
            // Starts true, so only a validation exception blocks the reward.
            bool validPurchase = true;

            // Prepare the validator with the secrets we prepared in the Editor
            // obfuscation window.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

            // Validate throws IAPSecurityException for a receipt it rejects; the parsed result
            // itself is not used.
            try
            {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                var result = validator.Validate(args.purchasedProduct.receipt);
               
            }
            catch (IAPSecurityException)
            {
                validPurchase = false;
            }

            // Obtain a valid product receipt
            if (validPurchase)
            {
                // bonusMenu is assigned only on the in-game instance. There, only the four coin
                // packs are matched, and the bonus menu is refreshed with the added amount.
                if (bonusMenu != null)
                {
                    if (String.Equals(args.purchasedProduct.definition.id, magazineItems[0], StringComparison.Ordinal))
                    {
						// Each coin pack adds to both the spendable MagazineMoney and the lifetime
						// TotalMoney, sets NoAD and reports the amount: 2000, 4000, 20000 and
						// 60000 for items 0 to 3.
						PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 2000);
						PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 2000);

                        bonusMenu.UpdateAfterDonate(2000);
                        PrefManager.SetPref(PrefManager.NoAD, 1);

						// report to earn table
						GPSManager.ReportToEarnTable(2000);
                    }

                    if (String.Equals(args.purchasedProduct.definition.id, magazineItems[1], StringComparison.Ordinal))
                    {
                        PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 4000);
						PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 4000);

                        bonusMenu.UpdateAfterDonate(4000);
                        PrefManager.SetPref(PrefManager.NoAD, 1);

						// report to earn table
						GPSManager.ReportToEarnTable(4000);
                    }

                    if (String.Equals(args.purchasedProduct.definition.id, magazineItems[2], StringComparison.Ordinal))
                    {
                        PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 20000);
						PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 20000);

                        bonusMenu.UpdateAfterDonate(20000);
                        PrefManager.SetPref(PrefManager.NoAD, 1);

						// report to earn table
						GPSManager.ReportToEarnTable(20000);
                    }

                    if (String.Equals(args.purchasedProduct.definition.id, magazineItems[3], StringComparison.Ordinal))
                    {
                        PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 60000);
						PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 60000);

                        bonusMenu.UpdateAfterDonate(60000);
                        PrefManager.SetPref(PrefManager.NoAD, 1);

						// report to earn table
						GPSManager.ReportToEarnTable(60000);
                    }
                }

                else // magazine
                {
                    // Shop path: the same coin amounts are saved, then the static money is
                    // reloaded and the buy button is notified.
                    if (String.Equals(args.purchasedProduct.definition.id, magazineItems[0], StringComparison.Ordinal))
                    {
                        PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 2000);
						PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 2000);

                        // The pref must be written before this call, because the refresh reads the
                        // stored value into the static money and its label.
                        MagazineController.RefrashMoneyAfterAD();
                        buyButton.CallFromPurchaser();
                        PrefManager.SetPref(PrefManager.NoAD, 1);

						// report to earn table
						GPSManager.ReportToEarnTable(2000);
                    }

                    if (String.Equals(args.purchasedProduct.definition.id, magazineItems[1], StringComparison.Ordinal))
                    {
                        PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 4000);
						PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 4000);

                        MagazineController.RefrashMoneyAfterAD();
                        buyButton.CallFromPurchaser();
                        PrefManager.SetPref(PrefManager.NoAD, 1);

						// report to earn table
						GPSManager.ReportToEarnTable(4000);
                    }

                    if (String.Equals(args.purchasedProduct.definition.id, magazineItems[2], StringComparison.Ordinal))
                    {
                        PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 20000);
						PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 20000);

                        MagazineController.RefrashMoneyAfterAD();
                        buyButton.CallFromPurchaser();
                        PrefManager.SetPref(PrefManager.NoAD, 1);

						// report to earn table
						GPSManager.ReportToEarnTable(20000);
                    }

                    if (String.Equals(args.purchasedProduct.definition.id, magazineItems[3], StringComparison.Ordinal))
                    {
                        PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + 60000);
						PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + 60000);

                        MagazineController.RefrashMoneyAfterAD();
                        buyButton.CallFromPurchaser();
                        PrefManager.SetPref(PrefManager.NoAD, 1);

						// report to earn table
						GPSManager.ReportToEarnTable(60000);
                    }


                    // Items 4-6 each add five experience levels and set the points to 100 per
                    // level plus one; for example, level 12 becomes 17 with 1701 points. The
                    // sub-magazines and donate items are then reloaded so newly reached unlocks
                    // appear.
                    if (String.Equals(args.purchasedProduct.definition.id, magazineItems[4], StringComparison.Ordinal))
                    {
                        int xpLeveNew = (PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel)) + 5;
                        PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, xpLeveNew);
                        float xpPointNew = 100 * xpLeveNew + 1;
                        PrefManager.SetPref(PrefManager.MagazineExpirience, xpPointNew);
                        MagazineController.RefrashXpAfterAD();
                        if (magazine != null)
                        {
                            magazine.LoadSubMagazinesInfo();
                        }
                        if (magazineDonate != null)
                        {
                            magazineDonate.SetXpItems();
                        }
                        PrefManager.SetPref(PrefManager.NoAD, 1);
                    }

                    if (String.Equals(args.purchasedProduct.definition.id, magazineItems[5], StringComparison.Ordinal))
                    {
                        int xpLeveNew = (PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel)) + 5;
                        PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, xpLeveNew);
                        float xpPointNew = 100 * xpLeveNew + 1;
                        PrefManager.SetPref(PrefManager.MagazineExpirience, xpPointNew);
                        MagazineController.RefrashXpAfterAD();
                        if (magazine != null)
                        {
                            magazine.LoadSubMagazinesInfo();
                        }
                        if (magazineDonate != null)
                        {
                            magazineDonate.SetXpItems();
                        }
                        PrefManager.SetPref(PrefManager.NoAD, 1);
                    }

                    if (String.Equals(args.purchasedProduct.definition.id, magazineItems[6], StringComparison.Ordinal))
                    {
                        int xpLeveNew = (PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel)) + 5;
                        PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, xpLeveNew);
                        float xpPointNew = 100 * xpLeveNew + 1;
                        PrefManager.SetPref(PrefManager.MagazineExpirience, xpPointNew);
                        MagazineController.RefrashXpAfterAD();
                        if (magazine != null)
                        {
                            magazine.LoadSubMagazinesInfo();
                        }
                        if (magazineDonate != null)
                        {
                            magazineDonate.SetXpItems();
                        }
                        PrefManager.SetPref(PrefManager.NoAD, 1);
                    }
                }


            }
			
        // Return a flag indicating whether this product has completely been processed, or if further processing is required.
        // Unless there is an internal error in processing the product into the game, the game will always return Complete.
        return PurchaseProcessingResult.Complete;
    }


    /// <summary>
    /// A failed purchase changes no saved state.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
    }
}
