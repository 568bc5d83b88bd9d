/*
 * Builds towerParametrs from the level-0 info/tower rows of towers_info. Each row carries radius,
 * damage, vFire, vBullet, price and expirience, stored through set.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class LoadTowerParametrs : MonoBehaviour
{
    public List<gun_parametrs> towerParametrs;

    public void loadTowerInfo()
    {
        // A missing asset leaves this null, so the .text access throws.
        TextAsset xmlTextAsset = (TextAsset) Resources.Load("towers_info/towers_info", typeof(TextAsset));
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(xmlTextAsset.text);
        towerParametrs = new List<gun_parametrs>();
        foreach (XmlElement node in xmldoc.SelectNodes("info/tower"))
        {
            gun_parametrs parametr;
            parametr = new gun_parametrs();
            int type = int.Parse(node.GetAttribute("type"));
            int level = int.Parse(node.GetAttribute("level"));
            // Rows of other levels are skipped, so a list index follows the order of level-0 rows
            // in the file, not the type attribute.
            if (level == 0)
            {
                float radius = float.Parse(node.GetAttribute("radius"), CultureInfo.InvariantCulture);
                float damage = float.Parse(node.GetAttribute("damage"), CultureInfo.InvariantCulture);
                float vFire = float.Parse(node.GetAttribute("vFire"), CultureInfo.InvariantCulture);
                float vBullet = float.Parse(node.GetAttribute("vBullet"), CultureInfo.InvariantCulture);
                int price = int.Parse(node.GetAttribute("price"));
                float expirience = float.Parse(node.GetAttribute("expirience"), CultureInfo.InvariantCulture);
                parametr.set(type, level, radius, damage, vFire, vBullet, price, expirience);
                towerParametrs.Add(parametr);
            }
        }
    }
}
