/*
 * Drives the shop's buy button for one selected item: either a tree element or an ability bonus.
 * Each Call overload sets one of them and clears the other. The active and inactive state objects
 * show whether buying is allowed, and Buy acts on a tree element only while the active state is
 * showing. After a purchase the selection is either reset or re-evaluated for elements with
 * further steps. NotEnoughtMoney offers to cover the shortfall, and CallFromPurchaser re-runs Call
 * while the shop panel is still open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BuyButtonController : MonoBehaviour
{
    public TreeElement currentObject;
    public SubMagazineBonusButton currentAbilityBonus;

    public GameObject activeState;
    public GameObject deActiveState;

    public Text priceText;
    public Text buyTextChild;
    public Text setTextChild;

    public GameObject magazineTower;

    public BuyEnoughMoneyController buyEnoughMoney;

    public void Call(TreeElement element)
    {

        currentObject = element;
        currentAbilityBonus = null;

        // The button is enabled only if all of these hold: the element's active state is shown,
        // money and experience suffice, and the element is not chosen. In addition, the element
        // must either be unbought with an empty equal list or have a non-empty equal list. A
        // bought element with an empty equal list therefore stays disabled.
        if (currentObject.activeState.activeSelf && MagazineController.money >= currentObject.GetPrice() && MagazineController.expirience >= currentObject.GetExpirience() && (!currentObject.GetInfoBuy() && currentObject.equal.Count == 0 || currentObject.equal.Count != 0) && !currentObject.isChoose)
        {
            activeState.SetActive(true);
            deActiveState.SetActive(false);
            if (currentObject.GetInfoBuy() && currentObject.equal.Count != 0)
            {

            }
        }
        else
        {
            activeState.SetActive(false);
            deActiveState.SetActive(true);
            // For a bought element with equal entries, a chosen one shows the set text in place of
            // a price. An unchosen one gets the button switched back to active.
            if (currentObject.GetInfoBuy() && currentObject.equal.Count != 0)
            {
                if (currentObject.isChoose)
                {
                    priceText.text = setTextChild.text;
                }
                else
                {
                    activeState.SetActive(true);
                    deActiveState.SetActive(false);
                }
            }

            // The first time an unbought element cannot be bought, lesson child 16 is shown alone
            // and a flag is saved so it never repeats. Nothing happens if Panel_Lesson is not
            // found.
            if (!currentObject.GetInfoBuy() && !PrefManager.HasPref(PrefManager.IsShowAdviceNoMoneyMagazineScene))
            {
                Transform li = GameObject.Find("Canvas").transform.Find("Panel_Lesson");
                if (li)
                {
                    for (int j = 0; j < li.childCount; j++)
                        li.GetChild(j).gameObject.SetActive(false);

                    li.GetChild(16).gameObject.SetActive(true);

                    // Keeps the full frame rate for 5 seconds while the lesson panel appears.
                    fps_Controller.Activate(5f);
                    PrefManager.SetPref(PrefManager.IsShowAdviceNoMoneyMagazineScene, 1);
                }
            }
        }
    }

    public void CallFromPurchaser()
    {
        // Re-evaluates only when the element's magazine and its grandparent are both active.
        if (currentObject != null && currentObject.magazine.gameObject.activeSelf && currentObject.magazine.transform.parent.parent.gameObject.activeSelf)
            Call(currentObject);
    }

    public void Call(SubMagazineBonusButton abilityBonus)
    {
        // Clearing currentObject makes Buy route to the ability bonus; picking a tree item clears
        // the ability bonus in turn.
        currentObject = null;
        currentAbilityBonus = abilityBonus;
        if (MagazineController.money >= currentAbilityBonus.GetPrice())
        {
            activeState.SetActive(true);
            deActiveState.SetActive(false);
        }
        else
        {
            activeState.SetActive(false);
            deActiveState.SetActive(true);
        }
    }

    public void ResetState()
    {
        activeState.SetActive(false);
        deActiveState.SetActive(true);
        // The "-" text marks that no price is shown; NotEnoughtMoney checks for it.
        priceText.text = "-";
    }

    public void NotEnoughtMoney()
    {
        // Requires unlock level above 1, a selected unbought element, a shown price, enough
        // experience and too little money. The shortfall is passed on: price 500 with money 320
        // sends 180.
        if (PrefManager.HasPref(PrefManager.UnlockLevel) && PrefManager.GetIntPref(PrefManager.UnlockLevel) > 1 && currentObject != null && !priceText.text.Equals("-") && MagazineController.money < currentObject.GetPrice() && MagazineController.expirience >= currentObject.GetExpirience() && !currentObject.GetInfoBuy())
        {
            buyEnoughMoney.Call(currentObject.GetPrice() - MagazineController.money);
        }

    }

    public void Buy()
    {

        if (currentObject != null)
        {
            if (activeState.activeSelf)
            {
                currentObject.Buy();
                // An element without steps is cleared after buying. One with steps is cleared once
                // it counts as bought; otherwise Call refreshes the button for its next step.
                if (!currentObject.isHasSteps)
                {
                    currentObject = null;
                    activeState.SetActive(false);
                    deActiveState.SetActive(true);
                    ResetState();
                }
                else if (currentObject.GetInfoBuy())
                {
                    currentObject = null;
                    ResetState();
                }
                else
                {
                    Call(currentObject);
                }
            }
        }
        else if (currentAbilityBonus != null)
        {
            // The ability bonus buys without checking the active state here.
            currentAbilityBonus.BuyAbilityBonus();
        }
    }
}
