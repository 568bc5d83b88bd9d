/*
 * Shows and buys step-based player upgrades. SetParametrs receives each upgrade's increase, base
 * price and step cap, restores the bought step counts from prefs, derives the current bonus and
 * next price from them and fills the text lists. IncreaseBonus charges the current price through
 * MagazineController.SetMoneyText, advances one step, saves it and refreshes both texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubMagazinePlayerAbilityController : MonoBehaviour {
    private List<MagazineBonusParametrs> parametrs;
    public List<Text> bonusText;
    public List<Text> pricesText;
    public Text magazineName;
    public Text thisMagazineName;

    // Количество шагов для каждого вида улучшения
    List<int> bonuses;
    List<int> bonusePrices;
    List<int> steps;
    public MagazineController magazine;

    private float coefAfterSteps = 1.2f;
    private int idStepsWithCoef = 4;

    private void OnEnable() {
        thisMagazineName.GetComponent<Localization>().Init();
        magazineName.text = thisMagazineName.text;
        magazineName.font = thisMagazineName.font;
    }

    /// <summary>
    /// Reads one step count per price label and writes 0 for any missing key, so later loads find
    /// it.
    /// </summary>
    private void LoadSteps() {
        steps = new List<int>();

        for (int i = 0; i < pricesText.Count; i++) {
            if (PrefManager.HasPref(PrefManager.PlayerSteps, i)) {
                steps.Add(PrefManager.GetIntPref(PrefManager.PlayerSteps, i));
            } else {
                steps.Add(0);
                PrefManager.SetPref(PrefManager.PlayerSteps, i, 0);
            }
        }
    }

    // Загрузка бонусов
    private void LoadBonuses() {
        bonuses = new List<int>();
        bonusePrices = new List<int>();

        // Bonus is increase times steps, so the PlayerBonus pref is rebuilt here rather than read.
        // Price doubles per step up to idStepsWithCoef, then grows by coefAfterSteps: with base
        // price 100, 4 steps give 1600 and 6 steps give 100 × 16 × 1.44 = 2304. pricesText must be
        // at least as long as parametrs.
        for (int i = 0; i < parametrs.Count; i++) {
            bonuses.Add(parametrs[i].increase * steps[i]);

            if (steps[i] <= idStepsWithCoef) {
                bonusePrices.Add((int)(parametrs[i].price * Mathf.Pow(2, steps[i])));
            } else {
                bonusePrices.Add((int)(parametrs[i].price * Mathf.Pow(2, idStepsWithCoef) * Mathf.Pow(coefAfterSteps, steps[i] - idStepsWithCoef)));
            }
        }
    }
    // Повышение бонуса
    public void IncreaseBonus(int id) {
        // The step cap is checked first, so a maxed upgrade never reaches SetMoneyText, and only a
        // true result applies the purchase. The price update mirrors LoadBonuses: 800 at step 3
        // doubles to 1600, and 1600 at step 4 becomes 1920.
        if (steps[id] < parametrs[id].steps && MagazineController.SetMoneyText(bonusePrices[id])) {
            // Повышается значение бонуса
            bonuses[id] += parametrs[id].increase;
            // Вычисляется цена повышения
            if (steps[id] < idStepsWithCoef) {
                bonusePrices[id] *= 2;
            } else {
                bonusePrices[id] = (int)(bonusePrices[id] * coefAfterSteps);
            }
            // Увеличиваются шаги
            steps[id]++;
            PrefManager.SetPref(PrefManager.PlayerSteps, id, steps[id]);
            // Сохраняется новое значение бонуса
            PrefManager.SetPref(PrefManager.PlayerBonus, id, bonuses[id]);
            // Отображается новый текст
            SetBonusText();
            SetPricesText();
        }
    }
    // Установка текста на UI
    private void SetBonusText() {
        for (int i = 0; i < bonusText.Count; i++) {
            if (steps[i] < parametrs[i].steps) {
                // Shows the bonus after the next step, not the current one: with increase 5 and 2
                // steps it reads "+ 15%".
                bonusText[i].text = "+ " + (bonuses[i] + parametrs[i].increase).ToString() + "%";
            } else {
                bonusText[i].text = "- MAX";
            }
        }
    }

    private void SetPricesText() {
        for (int i = 0; i < pricesText.Count; i++) {
            if (steps[i] < parametrs[i].steps) {
                pricesText[i].text = bonusePrices[i].ToString();
            } else {
                pricesText[i].text = "-";
            }
        }
    }

    private void SaveBaseText() {
        for (int i = 0; i < bonusText.Count; i++) {
        }
    }

    public void SetParametrs(List<MagazineBonusParametrs> parametrs) {
        this.parametrs = parametrs;
        LoadSteps();
        LoadBonuses();
        SaveBaseText();
        SetBonusText();
        SetPricesText();
    }
}
