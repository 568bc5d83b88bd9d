/*
 * Runs an in-game bonus shop. Opening it pauses the game, and closing it resumes play only if the
 * `play` object was inactive when it opened. Prices and amounts come from two XML resources,
 * loaded once into parallel lists whose indexes match the `item` and `itemDonate` UI entries. Each
 * bonus can be bought with the stored shop balance or earned by watching a rewarded ad, and either
 * way its price doubles for the life of this instance. A click that does not hit the menu's own
 * collider closes it.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Globalization;

public class GameBonusMenuController : MonoBehaviour
{
    public Camera cam;
    public game_interface gameInterface;
    /// <summary>
    /// Static, so other scripts can check whether the menu is open; it is true between `OnEnable`
    /// and `OnDisable`.
    /// </summary>
    public static bool isGameBonusMenuActive = false;
    /// <summary>
    /// The first `Update` after opening clears this flag without reading input, so a click in the
    /// frame the menu opens cannot close it.
    /// </summary>
    bool firstTouch = true;
    bool isNeedPlayAfterClose = true;
    public Text magazineMoneyText;
    /// <summary>
    /// Shop balance. Purchases save it to `PrefManager`, but `UpdateAfterDonate` only changes it in
    /// memory and in the label.
    /// </summary>
    private int magazineMoney;
    /// <summary>
    /// Guards `LoadParametrs` so the XML and the saved balance are read only once, even though
    /// `OnEnable` calls it on every opening.
    /// </summary>
    private bool isLoadParametr = false;
    GameObject magazineDonate;
    GameObject magazineBonus;
    /// <summary>
    /// `valuesDonate[i]` and `pricesDonate[i]` come from the i-th `donateItem` element and feed
    /// `itemDonate[i]` when that slot exists.
    /// </summary>
    List<int> valuesDonate;
    List<float> pricesDonate;
    public List<GameBonusMagazineItem> itemDonate;
    /// <summary>
    /// `values[i]` and `prices[i]` come from the i-th bonus element and pair with `item[i]`. Index
    /// 0 is life, 1 is coins, 2 is damage and 3 is speed, going by the methods that use them.
    /// </summary>
    List<int> values;
    List<int> prices;
    public List<GameBonusMagazineItem> item;

    /// <summary>
    /// Loads shop data once per instance, from here or from OnEnable, whichever runs first, and
    /// looks up the two panels used when the balance is too low.
    /// </summary>
    public void LoadParametrs()
    {
        if (isLoadParametr == false)
        {
            LoadXMLbonusInfo();
            LoadXMLdonateInfo();

            magazineMoney = PrefManager.GetIntPref(PrefManager.MagazineMoney);
            magazineMoneyText.text = magazineMoney.ToString();
            isLoadParametr = true;

            // `Find` returns null for a missing child, so a missing panel makes `.gameObject`
            // throw here.
            magazineDonate = this.transform.Find("Magazine_donate").gameObject;
            magazineBonus = this.transform.Find("Magazine_bonus").gameObject;
        }
    }

    void OnEnable()
    {
        LoadParametrs();
        isGameBonusMenuActive = true;
        firstTouch = true;
        // Records, before pausing, whether play must be restored when the menu closes.
        if (gameInterface.play.activeSelf)
        {
            isNeedPlayAfterClose = false;
        }
        else
        {
            isNeedPlayAfterClose = true;
        }
        gameInterface.pauseGame();
    }

    void OnDisable()
    {
        isGameBonusMenuActive = false;
        if (isNeedPlayAfterClose)
        {
            gameInterface.playGame();
        }
    }

    void Update()
    {
        if (firstTouch == true)
        {
            firstTouch = false;
        }
        else if (Input.GetMouseButtonDown(0)) // если было касание
        {
            // A zero-length 2D raycast returns whatever collider lies under the click point. A
            // miss (null collider) also counts as outside and closes the menu.
            RaycastHit2D hit = Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition),
                                                        Vector2.zero);
            if (hit.collider != this.gameObject.GetComponent<Collider2D>())
            {
                CloseMenu();
            }
        }
    }

    public void CloseMenu() // закрыть меню игровой надстройки
    {
        this.gameObject.SetActive(false);
    }

    void LoadXMLdonateInfo()
    {
        // `Resources.Load` gives null for a missing asset, and `Ta.text` would then throw.
        TextAsset Ta = (TextAsset)Resources.Load("magazine_info/donate", typeof(TextAsset));
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Ta.text);
        XmlNodeList nodesList;
        valuesDonate = new List<int>();
        pricesDonate = new List<float>();

        // Fixed layout applied to the parent of each price label when a stored price string
        // replaces the XML price.
        Vector2 localPos = new Vector2(31.83f, 0f);
        Vector2 size = new Vector2(169.6f, 84.1f);
        Font arial = (Font)Resources.Load("arial", typeof(Font));

        nodesList = doc.SelectNodes("donate/donateItem");
        foreach (XmlElement donateItem in nodesList)
        {
            valuesDonate.Add(int.Parse(donateItem.GetAttribute("value")));
            // Parsed with the invariant culture, so "1.99" reads the same on every device locale.
            pricesDonate.Add(float.Parse(donateItem.GetAttribute("price"), CultureInfo.InvariantCulture));
            // Only XML entries that have a matching UI slot are displayed; extra entries are still
            // stored in the lists.
            if (pricesDonate.Count - 1 < itemDonate.Count)
            {
                // If the stored string at slot 6 is "ERROR", the XML price is shown with a dollar
                // sign, for example 0.99 becomes "0.99$". Otherwise each slot is restyled and
                // shows its own stored string.
                if (PrefManager.GetStringPref(PrefManager.stringItemDonate, 6) == "ERROR")
                {
                    itemDonate[pricesDonate.Count - 1].moneyText.text = pricesDonate[pricesDonate.Count - 1].ToString() + "$";
                }
                else
                {
                    itemDonate[pricesDonate.Count - 1].moneyText.transform.parent.GetComponent<RectTransform>().localPosition = localPos;
                    itemDonate[pricesDonate.Count - 1].moneyText.transform.parent.GetComponent<RectTransform>().sizeDelta = size;
                    itemDonate[pricesDonate.Count - 1].moneyText.resizeTextForBestFit = false;
                    itemDonate[pricesDonate.Count - 1].moneyText.fontStyle = FontStyle.Bold;
                    itemDonate[pricesDonate.Count - 1].moneyText.fontSize = 26;
                    itemDonate[pricesDonate.Count - 1].moneyText.horizontalOverflow = HorizontalWrapMode.Overflow;
                    itemDonate[pricesDonate.Count - 1].moneyText.font = arial;
                    itemDonate[pricesDonate.Count - 1].moneyText.text = PrefManager.GetStringPref(PrefManager.stringItemDonate, pricesDonate.Count - 1);
                }
            }
        }
    }

    public void UpdateAfterDonate(int price)
    {
        // Adds the amount to the balance and refreshes the label. Nothing is saved here.
        magazineMoney += price;
        magazineMoneyText.text = magazineMoney.ToString();
    }

    void LoadXMLbonusInfo() // Выгружаем информацию о бонусах
    {
        TextAsset Ta = (TextAsset)Resources.Load("game_info/bonus_info", typeof(TextAsset));
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Ta.text);
        XmlNodeList nodesList;
        values = new List<int>();
        prices = new List<int>();

        nodesList = doc.SelectNodes("magazine_bonus/bonus");
        foreach (XmlElement bonusItem in nodesList)
        {
            values.Add(int.Parse(bonusItem.GetAttribute("value")));
            prices.Add(int.Parse(bonusItem.GetAttribute("price")));
            // Unlike the donate loader, there is no bounds check here, so more bonus elements than
            // `item` entries throws.
            item[prices.Count - 1].moneyPromoText.text = prices[prices.Count - 1].ToString();
            item[prices.Count - 1].moneyText.text = prices[prices.Count - 1].ToString();
        }
    }

    // 0 жизнь
    public void GetLiveForMoney()
    {
        // Every currency purchase follows the same order: grant, deduct, double the price, refresh
        // labels, save the balance, then report half the new price. Halving the doubled price
        // gives the amount actually paid, for example a price of 50 becomes 100 and 50 is
        // reported.
        if (magazineMoney >= prices[0])
        {
            // Life goes into both the current total and the bonus-earned tally.
            interface_controller.life += values[0];
            interface_controller.setLife();
            interface_controller.earnLifeToBonus += values[0];
            magazineMoney -= prices[0];
            prices[0] = prices[0] * 2;
            magazineMoneyText.text = magazineMoney.ToString();
            item[0].moneyPromoText.text = prices[0].ToString();
            item[0].moneyText.text = prices[0].ToString();
            PrefManager.SetPref(PrefManager.MagazineMoney, magazineMoney);
            GPSManager.ReportToSpendTable(prices[0] / 2);
        }
        else // предлагаем купить магазин доната
        {
            // When short of currency, the bonus panel is swapped for the top-up panel.
            magazineDonate.SetActive(true);
            magazineBonus.SetActive(false);
        }
    }

    public void ShowPromoForLife()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResultForLife;
        // Shows the "rewardedVideo" placement and returns at once; the reward is granted later in
        // the callback.
        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowResultForLife(ShowResult result)
    {
        switch (result)
        {
            // A finished ad grants the same reward as a purchase and doubles the price, but leaves
            // the balance unchanged and counts the view in `NumWatchAD`. Skipped and failed
            // results do nothing.
            case ShowResult.Finished:
                // метод для результативного просмотра ролика
                interface_controller.life += values[0];
                interface_controller.setLife();
                interface_controller.earnLifeToBonus += values[0];
                prices[0] = prices[0] * 2;
                item[0].moneyPromoText.text = prices[0].ToString();
                item[0].moneyText.text = prices[0].ToString();
                PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                break;
            case ShowResult.Skipped:
                // метод для пропущенного ролика
                break;
            case ShowResult.Failed:
                // метод для неудачного просмотра ролика
                break;
        }
    }

    // 1 монеты
    public void GetMoneyForMoney()
    {
        if (magazineMoney >= prices[1])
        {
            // Sets coins to the current amount plus the bonus value, and records the bonus in the
            // earned tally.
            interface_controller.setMoney(values[1] + interface_controller.money);
            interface_controller.earnMoneyToBonus += values[1];
            magazineMoney -= prices[1];
            prices[1] = prices[1] * 2;
            magazineMoneyText.text = magazineMoney.ToString();
            item[1].moneyPromoText.text = prices[1].ToString();
            item[1].moneyText.text = prices[1].ToString();
            PrefManager.SetPref(PrefManager.MagazineMoney, magazineMoney);
            GPSManager.ReportToSpendTable(prices[1] / 2);
        }
        else // предлагаем купить магазин доната
        {
            magazineDonate.SetActive(true);
            magazineBonus.SetActive(false);
        }
    }

    public void ShowPromoForMoney()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResultForMoney;
        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowResultForMoney(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // метод для результативного просмотра ролика
                interface_controller.setMoney(values[1] + interface_controller.money);
                interface_controller.earnMoneyToBonus += values[1];
                prices[1] = prices[1] * 2;
                item[1].moneyPromoText.text = prices[1].ToString();
                item[1].moneyText.text = prices[1].ToString();
                PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                break;
            case ShowResult.Skipped:
                // метод для пропущенного ролика
                break;
            case ShowResult.Failed:
                // метод для неудачного просмотра ролика
                break;
        }
    }

    // 2 урон
    public void GetDamageForMoney()
    {
        if (magazineMoney >= prices[2])
        {
            // The damage effect is delegated to the item's own `GetSomething`.
            item[2].GetSomething();
            magazineMoney -= prices[2];
            prices[2] = prices[2] * 2;
            magazineMoneyText.text = magazineMoney.ToString();
            item[2].moneyPromoText.text = prices[2].ToString();
            item[2].moneyText.text = prices[2].ToString();
            PrefManager.SetPref(PrefManager.MagazineMoney, magazineMoney);
            GPSManager.ReportToSpendTable(prices[2] / 2);
        }
        else // предлагаем купить магазин доната
        {
            magazineDonate.SetActive(true);
            magazineBonus.SetActive(false);
        }
    }

    public void ShowPromoForDamage()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResultForDamage;
        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowResultForDamage(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // метод для результативного просмотра ролика
                item[2].GetSomething();
                prices[2] = prices[2] * 2;
                // The balance is unchanged by an ad, so this only redraws the same number.
                magazineMoneyText.text = magazineMoney.ToString();
                item[2].moneyPromoText.text = prices[2].ToString();
                item[2].moneyText.text = prices[2].ToString();
                PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                break;
            case ShowResult.Skipped:
                // метод для пропущенного ролика
                break;
            case ShowResult.Failed:
                // метод для неудачного просмотра ролика
                break;
        }
    }

    // 3 скорость
    public void GetSpeedForMoney()
    {
        if (magazineMoney >= prices[3])
        {
            // Speed, like damage, is applied through the item's `GetSomething`.
            item[3].GetSomething();
            magazineMoney -= prices[3];
            prices[3] = prices[3] * 2;
            magazineMoneyText.text = magazineMoney.ToString();
            item[3].moneyPromoText.text = prices[3].ToString();
            item[3].moneyText.text = prices[3].ToString();
            PrefManager.SetPref(PrefManager.MagazineMoney, magazineMoney);
            GPSManager.ReportToSpendTable(prices[3] / 2);
        }
        else // предлагаем купить магазин доната
        {
            magazineDonate.SetActive(true);
            magazineBonus.SetActive(false);
        }
    }

    public void ShowPromoForSpeed()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResultForSpeed;
        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowResultForSpeed(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // метод для результативного просмотра ролика
                item[3].GetSomething();
                prices[3] = prices[3] * 2;
                // Redraws the unchanged balance, as in the damage handler.
                magazineMoneyText.text = magazineMoney.ToString();
                item[3].moneyPromoText.text = prices[3].ToString();
                item[3].moneyText.text = prices[3].ToString();
                PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                break;
            case ShowResult.Skipped:
                // метод для пропущенного ролика
                break;
            case ShowResult.Failed:
                // метод для неудачного просмотра ролика
                break;
        }
    }
}
