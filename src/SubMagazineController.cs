/*
 * Drives one upgrade tree of tower, plane or rocket type: SubMagazineXMLLoader passes parallel
 * bonus, price and experience lists through SetParametrs, which pushes the values into each
 * TreeElement and then groups the elements with Load. CountAdditionalBonus sums the chosen or
 * bought bonuses, stores them per idMagazine in prefs and redraws the connecting lines.
 * GetAdditionalBonus computes the same totals as a preview that includes a given element. The
 * header label is copied from this tree's localized title on enable, and open choice markers are
 * hidden on disable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubMagazineController : MonoBehaviour {
    public TypeMagazine type;

    public int idMagazine;
    public MagazineController magazine;
    public List<TreeElement> magazineElement;
    public Text magazineName;
    public Text thisMagazineName;

    /// <summary>
    /// Parallel to magazineElement by index; a bonus of 0 marks a purchase entry and any other
    /// value an upgrade, as built by SubMagazineXMLLoader.
    /// </summary>
    List<int> bonus, price, expirience;

    private void OnEnable() {
        // Localizes this tree's title first, so the shared header receives the translated text and
        // its font.
        thisMagazineName.GetComponent<Localization>().Init();
        magazineName.text = thisMagazineName.text;
        magazineName.font = thisMagazineName.font;
    }
    // Deactivate sub magazine
    private void OnDisable() {
        CloseChoose();
    }

    // Load activate info
    private void Load() {
        // Group index: it starts at 0 and rises by one each time a zero-bonus entry follows a
        // nonzero one. For bonus [0, 5, 5, 0, 3] the elements receive 0, 0, 0, 1, 1. Requires
        // bonus to hold at least magazineElement.Count items.
        int idActive = 0;
        int lastActive = 0;
        for (int i = 0; i < magazineElement.Count; i++) {
            if (bonus[i] == 0) {
                if (lastActive == 1) {
                    idActive++;
                }
                lastActive = 0;
            } else {
                lastActive = 1;
            }

            magazineElement[i].Load(idMagazine, idActive);
        }

        CountAdditionalBonus();
    }

    /// <summary>
    /// Returns a two-item list, speed first and damage second, with totals as if element were
    /// taken. For towers, element counts even when not yet chosen, and if element's first equal is
    /// chosen, its bonus is subtracted, cancelling what it added as a chosen element, so the
    /// preview reflects replacing it. Plane and rocket count bought damage elements plus element
    /// itself, and speed stays 0.
    /// </summary>
    public List<float> GetAdditionalBonus(TreeElement element) {
        List<float> sum = new List<float>();
        float damage = 0;
        float speed = 0;

        switch (type) {
            case TypeMagazine.Tower:
                for (int i = 0; i < magazineElement.Count; i++) {
                    // Elements with an empty equal list never add to tower totals.
                    if (magazineElement[i].equal.Count != 0) {
                        if (magazineElement[i].isChoose || (magazineElement[i] == element && !element.isChoose)) {
                            if (magazineElement[i].ability == tower_controller.Bonuses.Damage) {
                                damage += magazineElement[i].GetBonus();
                            }

                            if (magazineElement[i].ability == tower_controller.Bonuses.Speed) {
                                speed += magazineElement[i].GetBonus();
                            }
                        }

                        if (element.equal.Count > 0 && element.equal[0] == magazineElement[i] && magazineElement[i].isChoose) {
                            if (magazineElement[i].ability == tower_controller.Bonuses.Damage) {
                                damage -= magazineElement[i].GetBonus();
                            }

                            if (magazineElement[i].ability == tower_controller.Bonuses.Speed) {
                                speed -= magazineElement[i].GetBonus();
                            }
                        }
                    }
                }
                break;
            case TypeMagazine.Plane:
                for (int i = 0; i < magazineElement.Count; i++) {
                    if (magazineElement[i].ability == tower_controller.Bonuses.Damage) {
                        if (magazineElement[i].GetInfoBuy() || element == magazineElement[i]) {
                            damage += magazineElement[i].GetBonus();
                        }
                    }
                }
                break;
            case TypeMagazine.Rocket:
                for (int i = 0; i < magazineElement.Count; i++) {
                    if (magazineElement[i].ability == tower_controller.Bonuses.Damage) {
                        if (magazineElement[i].GetInfoBuy() || element == magazineElement[i]) {
                            damage += magazineElement[i].GetBonus();
                        }
                    }
                }
                break;
        }

        sum.Add(speed);
        sum.Add(damage);

        return sum;
    }

    /// <summary>
    /// Persists the current totals for this idMagazine under the pref keys of its type, then
    /// redraws every element's lines from scratch.
    /// </summary>
    public void CountAdditionalBonus() {
        float damage = 0;
        float speed = 0;

        switch (type) {
            case TypeMagazine.Tower:
                for (int i = 0; i < magazineElement.Count; i++) {
                    if (magazineElement[i].equal.Count != 0) {
                        if (magazineElement[i].isChoose) {
                            if (magazineElement[i].ability == tower_controller.Bonuses.Damage) {
                                damage += magazineElement[i].GetBonus();
                            }

                            if (magazineElement[i].ability == tower_controller.Bonuses.Speed) {
                                speed += magazineElement[i].GetBonus();
                            }
                        }
                    }
                }
                PrefManager.SetPref(PrefManager.TowerDamageBonus, idMagazine, damage);
                PrefManager.SetPref(PrefManager.TowerAttackSpeedBonus, idMagazine, speed);
                break;
            case TypeMagazine.Plane:
                for (int i = 0; i < magazineElement.Count; i++) {
                    if (magazineElement[i].GetInfoBuy()) {
                        if (magazineElement[i].ability == tower_controller.Bonuses.Damage) {
                            damage += magazineElement[i].GetBonus();
                        }
                    }
                }
                PrefManager.SetPref(PrefManager.PlaneDamageBonus, idMagazine, damage);
                break;
            case TypeMagazine.Rocket:
                for (int i = 0; i < magazineElement.Count; i++) {
                    if (magazineElement[i].GetInfoBuy()) {
                        if (magazineElement[i].ability == tower_controller.Bonuses.Damage) {
                            damage += magazineElement[i].GetBonus();
                        }
                    }
                }
                PrefManager.SetPref(PrefManager.RocketDamageBonus, idMagazine, damage);
                break;
        }

        // Every line is switched off before any is switched on, so a line from a deselected
        // element does not stay lit.
        for (int i = 0; i < magazineElement.Count; i++) {
            for (int j = 0; j < magazineElement[i].lines.Count; j++) {
                magazineElement[i].lines[j].DeActivated();
            }

            // A bought element without equals lights each line that leads to a chosen element; a
            // chosen element with equals lights only its first line, so it needs at least one.
            if (magazineElement[i].equal.Count == 0) {
                if (magazineElement[i].GetInfoBuy()) {
                    for (int j = 0; j < magazineElement[i].lines.Count; j++) {
                        if (magazineElement[i].lines[j].toTreeElement.isChoose) {
                            magazineElement[i].lines[j].Activated();
                        }
                    }
                }
            } else {
                if (magazineElement[i].isChoose) {
                    magazineElement[i].lines[0].Activated();
                }
            }
        }
    }

    void SetValues(List<int> bonus, List<int> price, List<int> expirience) {
        for (int i = 0; i < magazineElement.Count; i++) {
            magazineElement[i].SetValues(bonus[i], price[i], expirience[i]);
        }
    }

    public void CloseChoose() {
        for (int i = 0; i < magazineElement.Count; i++) {
            magazineElement[i].chooseState.SetActive(false);
        }
    }

    /// <summary>
    /// Fields are assigned before Load because Load reads this.bonus, and the values reach the
    /// elements before they are loaded.
    /// </summary>
    public void SetParametrs(List<int> bonus, List<int> price, List<int> expirience) {
        this.bonus = bonus;
        this.price = price;
        this.expirience = expirience;
        SetValues(bonus, price, expirience);
        Load();
    }
}
