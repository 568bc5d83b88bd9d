/*
 * Reads towers_info from Resources into two gun_parametrs lists in document order: info/plane
 * elements go to planeParametrs and info/bombHelp elements go to rocketParametrs. Each call
 * replaces both lists.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class LoadSkillsParametrs : MonoBehaviour
{
    public List<gun_parametrs> planeParametrs;
    public List<gun_parametrs> rocketParametrs;


    public void loadSkillsInfo()
    {
        // If the asset is absent, Resources.Load returns null and the .text access throws.
        TextAsset xmlTextAsset = (TextAsset) Resources.Load("towers_info/towers_info", typeof(TextAsset));
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(xmlTextAsset.text);
        planeParametrs = new List<gun_parametrs>();
        foreach (XmlElement node in xmldoc.SelectNodes("info/plane"))
        {
            gun_parametrs parametr;
            parametr = new gun_parametrs();
            int type = int.Parse(node.GetAttribute("type"));
            int num = int.Parse(node.GetAttribute("num"));
            // Invariant culture makes "0.5" parse identically on devices whose locale uses a comma
            // decimal separator.
            float v = float.Parse(node.GetAttribute("v"), CultureInfo.InvariantCulture);
            float radius = float.Parse(node.GetAttribute("radius"), CultureInfo.InvariantCulture);
            float damage = float.Parse(node.GetAttribute("damage"), CultureInfo.InvariantCulture);
            float timeAttack = float.Parse(node.GetAttribute("timeAttack"), CultureInfo.InvariantCulture);
            int price = int.Parse(node.GetAttribute("price"));
            // A malformed number throws FormatException before this point, leaving the list
            // holding only the rows parsed so far.
            parametr.setWN(type, num, v, radius, damage, timeAttack, price);
            planeParametrs.Add(parametr);
        }

        // The bombHelp rows are stored in the list named rocketParametrs.
        rocketParametrs = new List<gun_parametrs>();
        foreach (XmlElement node in xmldoc.SelectNodes("info/bombHelp"))
        {
            gun_parametrs parametr;
            parametr = new gun_parametrs();
            int type = int.Parse(node.GetAttribute("type"));
            int num = int.Parse(node.GetAttribute("num"));
            float v = float.Parse(node.GetAttribute("v"), CultureInfo.InvariantCulture);
            float radius = float.Parse(node.GetAttribute("radius"), CultureInfo.InvariantCulture);
            float damage = float.Parse(node.GetAttribute("damage"), CultureInfo.InvariantCulture);
            float timeAttack = float.Parse(node.GetAttribute("timeAttack"), CultureInfo.InvariantCulture);
            int price = int.Parse(node.GetAttribute("price"));
            parametr.setWN(type, num, v, radius, damage, timeAttack, price);
            rocketParametrs.Add(parametr);
        }
    }
}
