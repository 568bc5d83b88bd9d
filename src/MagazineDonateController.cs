/*
 * Fills the donate shop's price labels and experience item. LoadXMLdonateInfo labels items in XML
 * order. The coroutine waits up to about 10 s for the stored strings, while LoadStingItemsDonate
 * copies them at once. SetXpItems shows one of three xp items.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class MagazineDonateController : MonoBehaviour
{
    public List<GameBonusMagazineItem> itemDonate;
    public List<GameObject> xpItemDonate;

    private List<int> valuesDonate;
    private List<float> pricesDonate;

    public void LoadXMLdonateInfo()
    {
        TextAsset xmlTextAsset = (TextAsset) Resources.Load("magazine_info/donate", typeof(TextAsset));
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(xmlTextAsset.text);
        valuesDonate = new List<int>();
        pricesDonate = new List<float>();

        foreach (XmlElement node in xmldoc.SelectNodes("donate/donateItem"))
        {
            valuesDonate.Add(int.Parse(node.GetAttribute("value")));
            pricesDonate.Add(float.Parse(node.GetAttribute("price"), CultureInfo.InvariantCulture));

            // Slot 6 serves as the readiness marker. "ERROR" there means no stored strings, so the
            // XML price plus "$" is used, e.g. 1.99 becomes "1.99$". The n-th donateItem labels
            // itemDonate[n-1].
            if (PrefManager.GetStringPref(PrefManager.stringItemDonate, 6) == "ERROR")
            {
                itemDonate[pricesDonate.Count - 1].moneyText.text =
                    pricesDonate[pricesDonate.Count - 1] + "$";
            }
            else
            {
                itemDonate[pricesDonate.Count - 1].moneyText.text =
                    PrefManager.GetStringPref(PrefManager.stringItemDonate, pricesDonate.Count - 1);
            }
        }

        SetXpItems();
    }

    public IEnumerator LoadStingItemsDonateCoroutine()
    {
        yield return new WaitForEndOfFrame();

        float time = 0;
        // Time accumulates per frame. After more than 10 s the coroutine stops and leaves the
        // labels unchanged.
        while (PrefManager.GetStringPref(PrefManager.stringItemDonate, 6) == "ERROR")
        {
            time += Time.deltaTime;
            if (time > 10)
            {
                yield break;
            }

            yield return new WaitForEndOfFrame();

        }

        // Copies slots 0–6, so itemDonate must hold at least seven entries.
        for (int i = 0; i < 7; i++)
        {
            itemDonate[i].moneyText.text =
                PrefManager.GetStringPref(PrefManager.stringItemDonate, i);
        }
    }

    public void LoadStingItemsDonate()
    {
        for (int i = 0; i < 7; i++)
        {
            itemDonate[i].moneyText.text =
                PrefManager.GetStringPref(PrefManager.stringItemDonate, i);
        }
    }

    public void SetXpItems()
    {
        // 0–4 shows item 0, 5–9 shows item 1, and 10 or more shows item 2; for example, 7 shows
        // item 1.
        int xpCount = PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel);
        if (xpCount < 5)
        {
            xpItemDonate[0].SetActive(true);
            xpItemDonate[1].SetActive(false);
            xpItemDonate[2].SetActive(false);
        }
        else if (xpCount < 10)
        {
            xpItemDonate[0].SetActive(false);
            xpItemDonate[1].SetActive(true);
            xpItemDonate[2].SetActive(false);
        }
        else
        {
            xpItemDonate[0].SetActive(false);
            xpItemDonate[1].SetActive(false);
            xpItemDonate[2].SetActive(true);
        }
    }
}
