/*
 * Runs one purchasable ability bonus in the shop. It shows the owned count from prefs and the
 * price set by SetParametrs, buys one with coins through the buy button, or grants one for a
 * finished rewarded video. Counts are read straight from PrefManager, so changes made during a
 * level show up when the page is enabled or the app regains focus. Missing counts are seeded from
 * startNumBonus, so whichever of this class or SpecialBonusButton runs first sets the initial
 * stock.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class SubMagazineBonusButton : MonoBehaviour
{

    public tower_controller.Bonuses bonus;
    public int startNumBonus;
    public Text numText;
    public Text priceText;
    public int idAbility;
    /// <summary>
    /// Zero until SetParametrs supplies it.
    /// </summary>
    private int price;
    public MagazineController magazine;
    public BuyButtonController buyButton;
    public Text priceBuyButtonText;


    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            SetNumText();
            SetPriceText();
        }
    }

    void OnEnable()
    {
        SetNumText();
        SetPriceText();
    }

    public void Call()
    {
        priceBuyButtonText.text = price.ToString();
        // Puts this bonus's price on the shared buy button's label and hands this instance to that
        // button.
        buyButton.Call(this);
    }

    public void BuyAbilityBonus()
    {
        // Coins are deducted and saved only when affordable; otherwise the count is left
        // unchanged.
        if (MagazineController.SetMoneyText(price))
        {
            switch (bonus)
            {
                case tower_controller.Bonuses.Damage:
                    {
                        PrefManager.SetPref(PrefManager.BonusDamage, PrefManager.GetIntPref(PrefManager.BonusDamage) + 1);
                        break;
                    }
                case tower_controller.Bonuses.Speed:
                    {
                        PrefManager.SetPref(PrefManager.BonusAS, PrefManager.GetIntPref(PrefManager.BonusAS) + 1);
                        break;
                    }
            }
            SetNumText();
        }
    }

    public void PromoForAbilityBonus()
    {
        var options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        // The result arrives asynchronously in HandleShowResult.
        Advertisement.Show("rewardedVideo", options);


    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Only a finished video is rewarded. The bonus is chosen by idAbility (0 for
                // damage, 1 for speed) rather than by bonus, and each reward also counts one
                // watched ad.
                switch (idAbility)
                {
                    case 0:
                        {
                            PrefManager.SetPref(PrefManager.BonusDamage, PrefManager.GetIntPref(PrefManager.BonusDamage) + 1);
                            PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                            break;
                        }
                    case 1:
                        {
                            PrefManager.SetPref(PrefManager.BonusAS, PrefManager.GetIntPref(PrefManager.BonusAS) + 1);
                            PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                            break;
                        }
                }

                break;
            case ShowResult.Failed:
                break;
            case ShowResult.Skipped:
                break;

        }

        // The labels refresh for every result, including a failed or skipped video.
        SetNumText();
        SetPriceText();
    }

    private void SetPriceText()
    {
        priceText.text = price.ToString();
    }

    private void SetNumText()
    {
        switch (bonus)
        {
            case tower_controller.Bonuses.Damage:
                {
                    // A missing pref is created with startNumBonus, so refreshing the label also
                    // seeds the stock.
                    if (PrefManager.HasPref(PrefManager.BonusDamage))
                    {
                        numText.text = "X" + PrefManager.GetIntPref(PrefManager.BonusDamage).ToString();
                    }
                    else
                    {
                        numText.text = "X" + startNumBonus.ToString();
                        PrefManager.SetPref(PrefManager.BonusDamage, startNumBonus);
                    };
                    break;
                }
            case tower_controller.Bonuses.Speed:
                {
                    if (PrefManager.HasPref(PrefManager.BonusAS))
                    {
                        numText.text = "X" + PrefManager.GetIntPref(PrefManager.BonusAS).ToString();
                    }
                    else
                    {
                        numText.text = "X" + startNumBonus.ToString();
                        PrefManager.SetPref(PrefManager.BonusAS, startNumBonus);
                    };
                    break;
                }
        }
    }

    public void SetParametrs(int price)
    {
        this.price = price;
        SetPriceText();
    }

    public int GetPrice()
    {
        return price;
    }

}
