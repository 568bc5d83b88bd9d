/*
 * Handles one in-game bonus button for the damage or speed ability. It keeps the remaining count
 * and spends one per tap, then applies the bonus to the active towers for timeReloading seconds of
 * play before removing it. The count is loaded from PrefManager at start, seeded to 3 when absent,
 * and every change is written back through SubMagazineAbilityBonuses.SaveChanges so the shop sees
 * it. Taps are refused while a reload runs, while the game is paused, or while any win, lose, game
 * or bonus menu is open.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SpecialBonusButton : MonoBehaviour {

    public Image reloadImage;
    public float timeReloading;
    public tower_controller.Bonuses bonus;
    public Text numBonusText;
    private int numBonus;
    public GameObject textBonusObject;
    /// <summary>
    /// True when the button is ready; false for the whole activation period.
    /// </summary>
    bool isReload = true;

    /// <summary>
    /// Shared by all bonus buttons: set on a tap and cleared on the first played frame of the
    /// reload, so other code can tell that a bonus tap happened in that frame.
    /// </summary>
    public static bool isSomeBonusActive = false;

    void Start()
    {
        numBonus = 0;
        // Only Damage and Speed are loaded; any other bonus value starts at 0.
        switch (bonus)
        {
            case tower_controller.Bonuses.Damage :
                {
                    if (PrefManager.HasPref(PrefManager.BonusDamage))
                    {
                        numBonus = PrefManager.GetIntPref(PrefManager.BonusDamage);
                    }
                    else
                    {
                        numBonus = 3;
                        SubMagazineAbilityBonuses.SaveChanges(bonus, numBonus);
                    };
                    break;
                }
            case tower_controller.Bonuses.Speed :
                {
                    if (PrefManager.HasPref(PrefManager.BonusAS))
                    {
                        numBonus = PrefManager.GetIntPref(PrefManager.BonusAS);
                    }
                    else
                    {
                        numBonus = 3;
                        SubMagazineAbilityBonuses.SaveChanges(bonus, numBonus);
                    };
                    break;
                }


        }
        SetTextNumBonus();
    }



    void OnMouseDown()
    {
        if (isReload && Time.timeScale != 0 && numBonus > 0 && !WinGameMenu.IsShow && !game_menu_interface.isGameMenuActive && !LoseGameMenu.IsShow && !GameBonusMenuController.isGameBonusMenuActive)
        {
            // Taps count only after the tower-menu advice has been shown or a level has been
            // unlocked.
            if (PrefManager.HasPref(PrefManager.IsShowAdviceDescMenuTowerGameScene) || PrefManager.HasPref(PrefManager.UnlockLevel))
            {
                isSomeBonusActive = true;
                numBonus--;
                SetTextNumBonus();
                // Saved before the bonus starts, so a used charge stays spent even if the level is
                // left mid-activation.
                SubMagazineAbilityBonuses.SaveChanges(bonus, numBonus);
                StartCoroutine(WaitReloading());

            }
        }
    }

    private void SetTextNumBonus()
    {
        numBonusText.text = "X" + numBonus.ToString();
    }

    public void Add()
    {
        numBonus++;
        SubMagazineAbilityBonuses.SaveChanges(bonus, numBonus);
        SetTextNumBonus();
    }

    private IEnumerator WaitReloading()
    {
        isReload = false;
        reloadImage.fillAmount = 0;
        float time = 0;
        ActivateBonus();
        bool firstFrame = true;
        // Time advances only while GameParametrs.ISPLAY is true, so pauses stretch the activation.
        // For example, with timeReloading at 10, five played seconds fill the image to 0.5.
        while (time < timeReloading)
        {
            yield return new WaitForEndOfFrame();
            if (GameParametrs.ISPLAY)
            {
                if (firstFrame)
                {
                    isSomeBonusActive = false;
                    firstFrame = false;
                }
                time += Time.deltaTime;
                reloadImage.fillAmount = time / timeReloading;
            }

        }

        DeActivateBonus();
        isReload = true;
    }

    private void ActivateBonus()
    {
        textBonusObject.SetActive(true);
        // Towers sit three levels below level_factory.towers. Only active objects at the deepest
        // level get the bonus, and each must carry tower_controller.
        for (int i = 0; i < level_factory.towers.childCount; ++i)
        {
            for (int j = 0; j < level_factory.towers.GetChild(i).childCount; ++j)
            {
                for (int k = 0; k < level_factory.towers.GetChild(i).GetChild(j).childCount; ++k)
                {
                    if (level_factory.towers.GetChild(i).GetChild(j).GetChild(k).gameObject.activeSelf)
                    {
                        level_factory.towers.GetChild(i).GetChild(j).GetChild(k).GetComponent<tower_controller>().ActivateBonus(bonus);
                    }
                }
            }
        }
    }

    private void DeActivateBonus()
    {
        // Walks the same hierarchy at the end; only towers active at that moment have the bonus
        // removed.
        for (int i = 0; i < level_factory.towers.childCount; ++i)
        {
            for (int j = 0; j < level_factory.towers.GetChild(i).childCount; ++j)
            {
                for (int k = 0; k < level_factory.towers.GetChild(i).GetChild(j).childCount; ++k)
                {
                    if (level_factory.towers.GetChild(i).GetChild(j).GetChild(k).gameObject.activeSelf)
                    {
                        level_factory.towers.GetChild(i).GetChild(j).GetChild(k).GetComponent<tower_controller>().DeActivateBonus(bonus);
                    }
                }
            }
        }
    }



}
