/*
 * Backs the ability bonus page of the shop. On enable it copies its localized title into the
 * shared header. It stores bonus counts under the damage or speed pref key and hands each bonus
 * button its price.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SubMagazineAbilityBonuses : MonoBehaviour {

    public List<SubMagazineBonusButton> bonusButton;
    public Text magazineName;
    public Text myName;

    void OnEnable()
    {
        myName.GetComponent<Localization>().Init();
        magazineName.text = myName.text;
        magazineName.font = myName.font;
    }

    public static void SaveChanges(tower_controller.Bonuses bonus, int num)
    {
        // Bonuses other than Damage and Speed are not saved.
        switch (bonus)
        {
            case tower_controller.Bonuses.Damage:
                {
                    PrefManager.SetPref(PrefManager.BonusDamage, num);
                    break;
                }
            case tower_controller.Bonuses.Speed:
                {
                    PrefManager.SetPref(PrefManager.BonusAS, num);
                    break;
                }
        }
    }

    public void SetParametrs(List<int> parametrs)
    {
        // parametrs[i] is the price of bonusButton[i], so the list needs at least as many entries
        // as there are buttons.
        for (int i = 0; i < bonusButton.Count; ++i)
        {
            bonusButton[i].SetParametrs(parametrs[i]);
        }
    }


}
