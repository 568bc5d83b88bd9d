/*
 * One node of a shop upgrade tree for towers, planes or rockets. SetValues stores the price, the
 * experience requirement and the bonus count, and takes the page type from the owning
 * SubMagazineController. After that, Load rebuilds the bought and chosen flags from PrefManager
 * using the node's page and bonus ids. Buy checks experience and money through MagazineController
 * and writes the purchase to preferences. Activation then shows the node as bought and unlocks
 * following nodes. Nodes in the equal list are alternatives, and choosing one clears isChoose on
 * the others.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TreeElement : MonoBehaviour {

    /// <summary>
    /// Alternatives at the same step; choosing this node sets isChoose false on each of them.
    /// </summary>
    public List<TreeElement> equal;
    /// <summary>
    /// Following nodes; Activation shows each one as active once MagazineController.expirience
    /// reaches its requirement.
    /// </summary>
    public List<TreeElement> next;

    public GameObject activeState;
    public GameObject deActiveState;

    public GameObject chooseState;

    /// <summary>
    /// Marks the selected node; plane and rocket nodes are marked chosen whenever they are bought.
    /// </summary>
    public bool isChoose;

    /// <summary>
    /// Set by Activation, or directly for Addition nodes once their stored count reaches bonus.
    /// </summary>
    private bool isBuy;

    public Text priceText;
    public Text bonusCountText;
    
    /// <summary>
    /// 0 for a plain node. Otherwise it sends Buy and Load to the sub-bonus branches, and for
    /// Addition nodes it is the stack limit.
    /// </summary>
    private int bonus;
    private int price;

    /// <summary>
    /// Experience level needed before Buy goes on; it is also compared with the current level to
    /// decide whether newSign shows.
    /// </summary>
    private int expirience;

    private int idMagazine;
    private int idBonus;

    public tower_controller.Bonuses ability;

    public bool isHasSteps;

    /// <summary>
    /// Copied from magazine in SetValues; it selects which preference keys Buy and Load use.
    /// </summary>
    private TypeMagazine type;

    public SubMagazineController magazine;

    public bool isFirst;

    public BuyButtonController buyButton;

    public List<LineConnectController> lines;

    public MagazineItemDescription description;

    /// <summary>
    /// When set, Load calls Buy for a node that is not yet bought, and that Buy skips refreshing
    /// the description panel.
    /// </summary>
    public bool isBuyAtStartGame;

    public GameObject newSign;

    public void Activation()
    {
        // Shows this node as bought; a following node whose requirement is met only switches to
        // its active (buyable) look and is not bought.
        isBuy = true;
        deActiveState.SetActive(false);
        activeState.SetActive(true);

        for(int i = 0; i < next.Count; i++)
        {
            if (MagazineController.expirience >= next[i].GetExpirience())
            {
                next[i].deActiveState.SetActive(false);
                next[i].activeState.SetActive(true);
            }
        }
    }

    public void Call()
    {
        // Price label: the price until bought, then 0 if there are alternatives (re-choosing costs
        // nothing in Buy), otherwise a dash.
        if (!isBuy)
        {
            priceText.text = price.ToString();
        }
        else
        {
            if (equal.Count != 0)
            {
                priceText.text = "0";
            }
            else
            {
                priceText.text = "-";
            }
        }

        // Order matters: the page's CloseChoose runs before this node's highlight is turned on.
        magazine.CloseChoose();

        chooseState.SetActive(true);

        buyButton.Call(this);
    }

    public void Buy()
    {
        // Only a node showing its active look can be bought: either an isFirst node or one
        // unlocked by a parent's Activation.
        if (activeState.activeSelf)
        {
            if (!isBuy)
            {
                // The experience requirement is checked first, and a true result from
                // SetMoneyText(price) then lets the purchase go on.
                if (MagazineController.expirience >= expirience)
                {
                    if (MagazineController.SetMoneyText(price))
                    {
                        if (newSign != null)
                        {
                            newSign.SetActive(false);
                        }

                        // Plain node: one preference flag records the purchase. Towers store 1 and
                        // notify GPSManager; planes and rockets store 0 and become chosen.
                        if (bonus == 0)
                        {
                            if (type == TypeMagazine.Tower)
                            {
                                //магазин башен

                                PrefManager.SetPref(PrefManager.TowerBonus, idMagazine, idBonus, 1);

                                GPSManager.TowerMagazine(idBonus);
                            }

                            if (type == TypeMagazine.Plane)
                            {
                                //магазин самолетов

                                PrefManager.SetPref(PrefManager.PlaneBonus, idMagazine, idBonus, 0);

                                isChoose = true;
                            }

                            if (type == TypeMagazine.Rocket)
                            {
                                //магазин ракет

                                PrefManager.SetPref(PrefManager.RocketBonus, idMagazine, idBonus, 0);

                                isChoose = true;
                            }

                            //все
                            Activation();
                        }
                        else
                        {
                            //с бонусом

                            if (type == TypeMagazine.Tower)
                            {
                                //магазин башен

                                int intAbility = 0;

                                // Speed maps to 0 and Damage to 1; any other ability keeps 0 and
                                // shares Speed's key.
                                if(ability == tower_controller.Bonuses.Speed)
                                {
                                    intAbility = 0;
                                }
                                if (ability == tower_controller.Bonuses.Damage)
                                {
                                    intAbility = 1;
                                }

                                PrefManager.SetPref(PrefManager.TowerSubBonus, idMagazine, idBonus, intAbility, 1);

                                Activation();
                            }

                            if (type == TypeMagazine.Plane)
                            {
                                //магазин самолетов

                                if (ability == tower_controller.Bonuses.Addition)
                                {
                                    // Addition stacks, and isBuy is set here without Activation.
                                    // With bonus 3, a stored count of 0 or 1 leaves the node
                                    // buyable. On the third purchase the code reads 2, stores 3,
                                    // and 3 < 4 marks the node bought.
                                    int countBonus = PrefManager.GetIntPref(PrefManager.PlaneBonus, idMagazine, idBonus);

                                    PrefManager.SetPref(PrefManager.PlaneBonus, idMagazine, idBonus, countBonus + 1);


                                    if (bonus < countBonus + 2)
                                    {
                                        isBuy = true;
                                        isChoose = true;
                                    }

                                    bonusCountText.text = "+" + (countBonus + 1);
                                    
                                }

                                if (ability == tower_controller.Bonuses.Damage)
                                {
                                    PrefManager.SetPref(PrefManager.PlaneSubBonus, idMagazine, idBonus, 1);

                                    Activation();
                                    isChoose = true;
                                  
                                }
                            }

                            if (type == TypeMagazine.Rocket)
                            {
                                //магазин ракет

                                if (ability == tower_controller.Bonuses.Addition)
                                {
                                    // Same stacking rule as the plane branch, but on the rocket
                                    // key.
                                    int countBonus = PrefManager.GetIntPref(PrefManager.RocketBonus, idMagazine, idBonus);

                                    PrefManager.SetPref(PrefManager.RocketBonus, idMagazine, idBonus, countBonus + 1);


                                    if (bonus < countBonus + 2)
                                    {
                                        isBuy = true;
                                        isChoose = true;
                                    }
                                    bonusCountText.text = "+" + (countBonus + 1);
                                   
                                }

                                if (ability == tower_controller.Bonuses.Damage)
                                {
                                    PrefManager.SetPref(PrefManager.RocketSubBonus, idMagazine, idBonus, 1);

                                    Activation();
                                    isChoose = true;
                                }
                            }
                        }
                    }
                }
            }
            
            // This runs even when no purchase happened in this call, so clicking a bought node
            // makes it the chosen one among its alternatives and saves that choice. The choice key
            // is a tower key: plane and rocket pages share idMagazine 0 with tower page 0.
            if(isBuy && type == TypeMagazine.Tower)
            {
                if(equal.Count != 0)
                {
                    for (int i = 0; i < equal.Count; i++)
                    {
                        equal[i].isChoose = false;
                    }

                    isChoose = true;
                }

                // Same Speed/Damage mapping as above; the stored value records which sub-bonus is
                // chosen.
                int intAbility = 0;

                if (ability == tower_controller.Bonuses.Speed)
                {
                    intAbility = 0;
                }
                if (ability == tower_controller.Bonuses.Damage)
                {
                    intAbility = 1;
                }

                PrefManager.SetPref(PrefManager.TowerSubChooseBonus, idMagazine, idBonus, intAbility);                
            }

            // Runs on every Buy of an active node, whether or not money was spent, so the page
            // total is recomputed.
            magazine.CountAdditionalBonus();

            if(description != null)
            {
                // Skipped for automatic purchases that Load makes at the start of the game.
                if(!isBuyAtStartGame)
                {
                    description.SetPanelInfoText();
                }
            }

           
        }
    }

    public void SetValues(int bonus, int price, int expirience)
    {
        this.bonus = bonus;
        this.price = price;

        this.expirience = expirience;

        // magazine must be assigned here. Load reads type and bonus, so SetValues has to run
        // before it.
        this.type = magazine.type;
    }

    public void Load(int idMagazine, int idBonus)
    {
        this.idMagazine = idMagazine;
        this.idBonus = idBonus;

        //first item
        if (isFirst)
        {
            deActiveState.SetActive(false);
            activeState.SetActive(true);
        }

        if (bonus == 0)
        {
            if (type == TypeMagazine.Tower)
            {
                //магазин башен
                if (PrefManager.HasPref(PrefManager.TowerBonus, idMagazine, idBonus))
                {
                    Activation();
                }
            }

            if(type == TypeMagazine.Plane)
            {
                //магазин самолетов
                if(PrefManager.HasPref(PrefManager.PlaneBonus, idMagazine, idBonus))
                {
                    Activation();
                    isChoose = true;
                }
            }

            if (type == TypeMagazine.Rocket)
            {
                //магазин ракет
                if (PrefManager.HasPref(PrefManager.RocketBonus, idMagazine, idBonus))
                {
                    Activation();
                    isChoose = true;
                }
            }
        }
        else
        {
            if (type == TypeMagazine.Tower)
            {
                //магазин башен

                int intAbility = 0;

                if (ability == tower_controller.Bonuses.Speed)
                {
                    intAbility = 0;
                }
                if (ability == tower_controller.Bonuses.Damage)
                {
                    intAbility = 1;
                }

                if (PrefManager.HasPref(PrefManager.TowerSubBonus, idMagazine, idBonus, intAbility))
                {
                    Activation();
                }
            }

            if (type == TypeMagazine.Plane)
            {
                //магазин самолетов

                if (ability == tower_controller.Bonuses.Addition)
                {
                    if (PrefManager.HasPref(PrefManager.PlaneBonus, idMagazine, idBonus))
                    {
                        // Load tests countBonus + 1 where Buy tests countBonus + 2, because here
                        // the count is read after it was stored. With bonus 3 and a stored count
                        // of 3, the test 3 < 4 marks the node bought.
                        int countBonus = PrefManager.GetIntPref(PrefManager.PlaneBonus, idMagazine, idBonus);

                        bonusCountText.text = "+" + countBonus;

                        if (bonus < countBonus + 1)
                        {
                            isBuy = true;
                            isChoose = true;
                        }
                    }
                }

                if (ability == tower_controller.Bonuses.Damage)
                {
                    if (PrefManager.HasPref(PrefManager.PlaneSubBonus, idMagazine, idBonus))
                    {
                        Activation();
                        isChoose = true;
                    }
                }
            }

            if (type == TypeMagazine.Rocket)
            {
                //магазин ракет

                if (ability == tower_controller.Bonuses.Addition)
                {
                    if (PrefManager.HasPref(PrefManager.RocketBonus, idMagazine, idBonus))
                    {
                        // Same restore rule as the plane branch, on the rocket key.
                        int countBonus = PrefManager.GetIntPref(PrefManager.RocketBonus, idMagazine, idBonus);

                        bonusCountText.text = "+" + countBonus;

                        if (bonus < countBonus + 1)
                        {
                            isBuy = true;
                            isChoose = true;
                        }
                    }
                }

                if (ability == tower_controller.Bonuses.Damage)
                {
                    if (PrefManager.HasPref(PrefManager.RocketSubBonus, idMagazine, idBonus))
                    {
                        Activation();
                        isChoose = true;
                    }
                }
            }
        }

        if(isBuy)
        {
            // For a bought node with alternatives, the saved choice marks it chosen only if the
            // stored ability index equals this node's own index.
            if (equal.Count != 0)
            {
                if (PrefManager.HasPref(PrefManager.TowerSubChooseBonus, idMagazine, idBonus))
                {
                    int intAbility = 0;

                    if (ability == tower_controller.Bonuses.Speed)
                    {
                        intAbility = 0;
                    }
                    if (ability == tower_controller.Bonuses.Damage)
                    {
                        intAbility = 1;
                    }

                    int currentAbility = PrefManager.GetIntPref(PrefManager.TowerSubChooseBonus, idMagazine, idBonus);

                    if (currentAbility == intAbility)
                    {
                        for (int i = 0; i < equal.Count; i++)
                        {
                            equal[i].isChoose = false;
                        }

                        isChoose = true;
                    }
                }
            }
        }
        else
        {
            // Automatic purchase; Buy still needs the node to be active, the experience level
            // reached and the money.
            if(isBuyAtStartGame)
            {
                Buy();
            }
        }

        if(newSign != null)
        {
            if(!isBuy)
            {
                // newSign shows only on a node that is not bought and whose requirement exactly
                // equals the current experience level.
                if(expirience == MagazineController.expirience)
                {
                    newSign.SetActive(true);
                }
                else
                {
                    newSign.SetActive(false);
                }
            }
        }
    }

    //возвращает опыт необходимый для покупки
    public int GetExpirience()
    {
        return expirience;
    }

    //возвращает бонус элемента
    public int GetBonus()
    {
        return bonus;
    }

    //возвращает цену дял покупки
    public int GetPrice()
    {
        return price;
    }

    //возвращает id бонуса
    public int GetIdBonus()
    {
        return idBonus;
    }

    //возвращает информацию о покупке(да или нет)
    public bool GetInfoBuy()
    {
        return isBuy;
    }
}
