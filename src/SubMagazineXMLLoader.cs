/*
 * Reads the shop layout from the magazine XML resource and hands each section to its controller:
 * ability bonus prices, player upgrade parameters, and the bonus, price and experience lists of
 * each tower, plane and rocket tree. Start sets the order: shop parameters first, then this XML,
 * then the donate XML, and last the donate strings. Each section is skipped when its target
 * reference is null.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class SubMagazineXMLLoader : MonoBehaviour {
    public MagazineController magazine;
    public SubMagazineAbilityBonuses subMagazineAbilityBonus;
    public SubMagazinePlayerAbilityController subMagazinePlayer;
    public List<SubMagazineController> subMagazinesTower;
    public SubMagazineController subMagazinesPlane;
    public SubMagazineController subMagazinesRocket;
    public List<MagazineChooseButtonController> chooseButton;
    public MagazineDonateController magazineDonate;

    /// <summary>
    /// Upper bound on attribute indices; the tower loop includes it, while the other loops stop one
    /// short.
    /// </summary>
    public int maxIdBonus;

    void Start () {
        magazine.LoadParametrs();
        LoadSubMagazinesInfo();
        magazineDonate.LoadXMLdonateInfo();

        // LoadGame writes ERROR here on every launch, so the coroutine branch is taken unless the
        // string has been written since.
        if (PrefManager.GetStringPref(PrefManager.stringItemDonate, 4) == "ERROR") {
            StartCoroutine(magazineDonate.LoadStingItemsDonateCoroutine());
        } else {
            magazineDonate.LoadStingItemsDonate();
        }
    }
	
	public void LoadSubMagazinesInfo() {
        // The asset must exist under Resources at this path; otherwise file is null and reading
        // its text throws.
        TextAsset file = (TextAsset)Resources.Load("magazine_info/magazine", typeof(TextAsset));
        XmlDocument xmlDoc = new XmlDocument();
        // A null resolver keeps the parser from fetching external resources that the document
        // references.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(file.text);

        // Вызываем дочернии под магазины
        if (subMagazineAbilityBonus != null ) {
            // SetParametrs runs once per matching node, so if there are several nodes, the last
            // one is what remains.
            foreach (XmlElement node in xmlDoc.SelectNodes("magazine/subMagazineBonus")) {
                List<int> price = new List<int>();

                for (int i = 0; i < maxIdBonus; i++) {
                    // Missing indices are skipped, so the price list is compacted and its
                    // positions need not equal i.
                    if (node.HasAttribute("bonus_" + i + "_price")) price.Add(int.Parse(node.GetAttribute("bonus_" + i + "_price")));
                }
                subMagazineAbilityBonus.SetParametrs(price);
            }
        }
        if (subMagazinePlayer != null) {
            foreach (XmlElement node in xmlDoc.SelectNodes("magazine/subMagazinePlayer")) {
                List<MagazineBonusParametrs> parametrs = new List<MagazineBonusParametrs>();

                for (int i = 0; i < maxIdBonus; i++) {
                    // Once bonus_i exists, its _price and _steps attributes must also exist as
                    // integers; otherwise int.Parse throws and loading stops.
                    if (node.HasAttribute("bonus_" + i)) {
                        parametrs.Add(new MagazineBonusParametrs(
                            int.Parse(node.GetAttribute("bonus_" + i)),
                            int.Parse(node.GetAttribute("bonus_" + i + "_price")),
                            int.Parse(node.GetAttribute("bonus_" + i + "_steps")))
                            );
                    }
                }
                subMagazinePlayer.SetParametrs(parametrs);
            }
        }
        if (subMagazinesTower != null) {
            int i = 0;
            // Tower nodes are matched to subMagazinesTower and chooseButton by document order, so
            // both lists need at least as many entries as there are nodes.
            foreach (XmlElement node in xmlDoc.SelectNodes("magazine/subMagazineTower")) {
                List<int> bonus = new List<int>();
                List<int> price = new List<int>();
                List<int> expirience = new List<int>();

                // For each index, entries are appended in the order purchase, speed, damage, which
                // sets their positions against the tree's magazineElement list. A purchase entry
                // gets bonus 0, the marker SubMagazineController.Load uses to start a new group.
                for (int idBonus = 0; idBonus <= maxIdBonus; idBonus++) {
                    if (node.HasAttribute("tower_" + idBonus + "_price")) {
                        bonus.Add(0);
                        price.Add(int.Parse(node.GetAttribute("tower_" + idBonus + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("tower_" + idBonus + "_ex")));
                    }
                    if (node.HasAttribute("speed_" + idBonus)) {
                        bonus.Add(int.Parse(node.GetAttribute("speed_" + idBonus)));
                        price.Add(int.Parse((node.GetAttribute("speed_" + idBonus + "_price"))));
                        expirience.Add(int.Parse(node.GetAttribute("speed_" + idBonus + "_ex")));
                    }
                    if (node.HasAttribute("damage_" + idBonus)) {
                        bonus.Add(int.Parse(node.GetAttribute("damage_" + idBonus)));
                        price.Add(int.Parse((node.GetAttribute("damage_" + idBonus + "_price"))));
                        expirience.Add(int.Parse(node.GetAttribute("damage_" + idBonus + "_ex")));
                    }
                }

                subMagazinesTower[i].SetParametrs(bonus, price, expirience);
                // The button is initialized only after its tree has been loaded.
                chooseButton[i].Init();
                i++;
            }
        }

        if (subMagazinesPlane != null) {
            foreach (XmlElement node in xmlDoc.SelectNodes("magazine/subMagazinePlane")) {
                List<int> bonus = new List<int>();
                List<int> price = new List<int>();
                List<int> expirience = new List<int>();

                // Same layout as towers, with add_ in place of speed_ and the index stopping below
                // maxIdBonus.
                for (int idBonus = 0; idBonus < maxIdBonus; idBonus++) {
                    if (node.HasAttribute("plane_" + idBonus + "_price")) {
                        bonus.Add(0);
                        price.Add(int.Parse(node.GetAttribute("plane_" + idBonus + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("plane_" + idBonus + "_ex")));
                    }
                    if (node.HasAttribute("add_" + idBonus)) {
                        bonus.Add(int.Parse(node.GetAttribute("add_" + idBonus)));
                        price.Add(int.Parse((node.GetAttribute("add_" + idBonus + "_price"))));
                        expirience.Add(int.Parse(node.GetAttribute("add_" + idBonus + "_ex")));
                    }
                    if (node.HasAttribute("damage_" + idBonus)) {
                        bonus.Add(int.Parse(node.GetAttribute("damage_" + idBonus)));
                        price.Add(int.Parse((node.GetAttribute("damage_" + idBonus + "_price"))));
                        expirience.Add(int.Parse(node.GetAttribute("damage_" + idBonus + "_ex")));
                    }
                }
                subMagazinesPlane.SetParametrs(bonus, price, expirience);
            }
        }

        if (subMagazinesRocket != null ) {
            foreach (XmlElement node in xmlDoc.SelectNodes("magazine/subMagazineRocket")) {
                List<int> bonus = new List<int>();
                List<int> price = new List<int>();
                List<int> expirience = new List<int>();

                // Rocket entries follow the plane layout, with rocket_ naming the purchase entry.
                for (int idBonus = 0; idBonus < maxIdBonus; idBonus++) {
                    if (node.HasAttribute("rocket_" + idBonus + "_price")) {
                        bonus.Add(0);
                        price.Add(int.Parse(node.GetAttribute("rocket_" + idBonus + "_price")));
                        expirience.Add(int.Parse(node.GetAttribute("rocket_" + idBonus + "_ex")));
                    }
                    if (node.HasAttribute("add_" + idBonus)) {
                        bonus.Add(int.Parse(node.GetAttribute("add_" + idBonus)));
                        price.Add(int.Parse((node.GetAttribute("add_" + idBonus + "_price"))));
                        expirience.Add(int.Parse(node.GetAttribute("add_" + idBonus + "_ex")));
                    }
                    if (node.HasAttribute("damage_" + idBonus)) {
                        bonus.Add(int.Parse(node.GetAttribute("damage_" + idBonus)));
                        price.Add(int.Parse((node.GetAttribute("damage_" + idBonus + "_price"))));
                        expirience.Add(int.Parse(node.GetAttribute("damage_" + idBonus + "_ex")));
                    }
                }

                subMagazinesRocket.SetParametrs(bonus, price, expirience);
            }
        }
    }
}
