/*
 * Drives the upgrade panel of the tower currently selected in the game scene. setTower copies
 * prices, name, stat bars and XP levels from a tower_controller and opens the panel through the
 * Animator "show" bool. The public methods updateTower, UpdateLevelXP and deleteTower forward to
 * that tower and refresh the panel. Update closes the panel on a click outside it and recolors the
 * upgrade price against interface_controller.money. While neither the UnlockLevel nor the
 * AutoSaveStageDifficult pref exists, several steps turn on one child of
 * Canvas/Panel_up/Panel_Lesson by index as a lesson hint, and most of them store a flag pref so
 * the hint appears once.
 */
using UnityEngine;
using UnityEngine.UI;

public class tower_menu : MonoBehaviour 
{
    public tower_controller tower;
    public Camera cam;
    public Text updatePrice;
    public Text deletePrice;
    public Text towerName;
    public Image level;
    public Image damage;
    public Image speed;
    public Image levelUpdate;
    public Image damageUpdate;
    public Image speedUpdate;
    public Image damageXp;
    public Image speedXp;
    public Image callSpeed;
    public Image callDamage;
    public Button levelXpDamageButton;
    public Button levelXpSpeedButton;
    public Image levelXpDamageOffButton;
    public Image levelXpSpeedOffButton;
    public Text levelXpDamageText;
    public Text levelXpSpeedText;

    /// <summary>
    /// Local copies of the tower's XP levels, shown as numerals. UpdateLevelXP raises them
    /// alongside the tower.
    /// </summary>
    private int levelXpDamage;
    private int levelXpSpeed;
    /// <summary>
    /// When true, the speed XP upgrade stays disabled and only damage XP can be raised.
    /// </summary>
    private bool isOnlyDamageXpUpdate;

    /// <summary>
    /// Thirteen labels: index 0 is "I", 11 is "XII" and 12 is "MAX". SetRomeNumber indexes this
    /// array directly, so an XP level outside 0..12 throws IndexOutOfRangeException.
    /// </summary>
    private string[] romeNumber = new string[] { "I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X", "XI", "XII", "MAX" };

    /// <summary>
    /// The original price color, captured once in setTower so the red warning can be undone.
    /// </summary>
    private Color startColor;
    private bool isInitColor;

    /// <summary>
    /// Makes Update skip the click test for one frame after setTower, so a press in that frame is
    /// not read as a click outside the panel.
    /// </summary>
    private bool firstTouch = true;

    /// <summary>
    /// Stays -1 until setTower runs; while it is -1, SetPriceUpdateTextColor leaves the color
    /// alone.
    /// </summary>
    private int price = -1;

    public level_loader loader;

    public GameObject handAdvice;

    private RaycastHit2D hitCurrent;

    public void setTower(tower_controller tower, bool isOnlyDamageXpUpdate)
    {
        GetComponent<Animator>().SetBool("show", true);

        // Hides the previous tower's radius. Its interface is closed only when a different tower
        // is selected, so reselecting the same tower keeps it open.
        if (this.tower != null)
        {
            this.tower.radius.parent.GetComponent<Animator>().SetBool("show", false);
            if(this.tower != tower)
            {
                if(this.tower.towerInterface != null)
                {
                    this.tower.towerInterface.Close();
                }
            }
        }
        tower.radius.parent.GetComponent<Animator>().SetBool("show", true);
        this.tower = tower;
        this.isOnlyDamageXpUpdate = isOnlyDamageXpUpdate;
        firstTouch = true;

        updatePrice.text = tower.getUpdatePrice().ToString();
        // An upgrade price of 0 shows as MAX.
        if(updatePrice.text == (0).ToString())
        {
            updatePrice.text = "MAX";
        }
        // The sell price is half the tower price with integer division, e.g. 75 gives 37.
        deletePrice.text = (tower.getPrice() / 2).ToString();
        towerName.text = tower.nameTower.text;
        towerName.font = tower.nameTower.font;
        levelXpDamage = tower.GetLevelXpDamage();
        levelXpSpeed = tower.GetLevelXpSpeed();

        SetRomeNumber(levelXpDamageText, levelXpDamage);
        SetRomeNumber(levelXpSpeedText, levelXpSpeed);

        level.fillAmount = tower.getLevelAmount();
        // Damage and speed bars go through a square root; the level bars are set as given.
        damage.fillAmount = RoundToFunc(tower.getDamage0Amount());        
        speed.fillAmount = RoundToFunc(tower.getSpeed0Amount());
        levelUpdate.fillAmount = tower.getLevelUpdateAmount();
        damageUpdate.fillAmount = RoundToFunc(tower.getDamageUpdateAmount());
        speedUpdate.fillAmount = RoundToFunc(tower.getSpeedUpdateAmount());
        damageXp.fillAmount = RoundToFunc(tower.getDamageAmount());
        speedXp.fillAmount = RoundToFunc(tower.getSpeedAmount());
        IsCanXpLevelUpdate();

        // Kept as an int for the per-frame comparison in SetPriceUpdateTextColor.
        price = tower.getUpdatePrice();

        if(!isInitColor)
        {
            startColor = updatePrice.color;
            isInitColor = true;
        }

        // This lesson step stores no flag, so the step repeats on every selection until
        // updateTower stores IsShowAdviceDescMenuTowerGameScene. It hides every lesson child and
        // shows child 11.
        if (!PrefManager.HasPref(PrefManager.IsShowAdviceDescMenuTowerGameScene)
                    && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult) && !PrefManager.HasPref(PrefManager.UnlockLevel))
        {
            if (handAdvice != null)
            {
                handAdvice.SetActive(true);
            }
            // Requires a Canvas/Panel_up object to exist; only the Panel_Lesson lookup is
            // null-checked, and it needs at least 12 children.
            Transform advice = GameObject.Find("Canvas/Panel_up").transform.Find("Panel_Lesson");
            if(advice != null)
            {
                for (int i = 0; i < advice.childCount; i++)
                {
                    advice.GetChild(i).gameObject.SetActive(false);
                }
                advice.GetChild(11).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns the square root of the input, e.g. 0.25 becomes 0.5, so small fractions draw visibly
    /// longer bars; negative input gives NaN.
    /// </summary>
    private float RoundToFunc(float value)
    {
        float pow = 2.0f;
        return Mathf.Pow(value, (1 / pow));
    }

    /// <summary>
    /// When the tower can take an XP upgrade, enables both XP buttons; with isOnlyDamageXpUpdate
    /// set, the speed button stays disabled, its off overlay shows and its call icon hides.
    /// Otherwise both buttons are turned off. Does nothing when no tower is selected.
    /// </summary>
    public void IsCanXpLevelUpdate()
    {
        if (tower != null)
        {
            if (tower.IsCanXpUpdate())
            {
                // The first time an XP upgrade becomes available during the lesson, shows hint
                // child 3 and marks it as shown.
                if (!PrefManager.HasPref(PrefManager.IsShowAdviceDescTowerUpXpGameScene)
                    && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult) && !PrefManager.HasPref(PrefManager.UnlockLevel))
                {
                    Transform advice = GameObject.Find("Canvas/Panel_up").transform.Find("Panel_Lesson");
                    if (advice != null)
                    {
                        for (int i = 0; i < advice.childCount; i++)
                        {
                            advice.GetChild(i).gameObject.SetActive(false);
                        }
                        advice.GetChild(3).gameObject.SetActive(true);
                        PrefManager.SetPref(PrefManager.IsShowAdviceDescTowerUpXpGameScene, 1);
                    }
                }

                levelXpDamageButton.enabled = true;
                if (!isOnlyDamageXpUpdate)
                {
                    levelXpSpeedButton.enabled = true;
                }
                else
                {
                    levelXpSpeedButton.enabled = false;
                }
                levelXpDamageButton.image.enabled = true;
                if (!isOnlyDamageXpUpdate)
                {
                    levelXpSpeedButton.image.enabled = true;
                }
                else
                {
                    levelXpSpeedButton.image.enabled = false;
                }
                levelXpDamageOffButton.gameObject.SetActive(false);
                if (!isOnlyDamageXpUpdate)
                {
                    levelXpSpeedOffButton.gameObject.SetActive(false);
                }
                else
                {
                    levelXpSpeedOffButton.gameObject.SetActive(true);
                }
                callDamage.gameObject.SetActive(true);
                if (!isOnlyDamageXpUpdate)
                {
                    callSpeed.gameObject.SetActive(true);
                }
                else
                {
                    callSpeed.gameObject.SetActive(false);
                }
            }
            else
            {
                levelXpDamageButton.enabled = false;
                levelXpSpeedButton.enabled = false;
                levelXpDamageButton.image.enabled = false;
                levelXpSpeedButton.image.enabled = false;
                levelXpDamageOffButton.gameObject.SetActive(true);
                levelXpSpeedOffButton.gameObject.SetActive(true);
                callDamage.gameObject.SetActive(false);
                callSpeed.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A bonus of 0 raises damage XP and 1 raises speed XP, each showing its lesson hint (child 5
    /// or 4) once. Any other value only reaches tower.UpdateXpLevel.
    /// </summary>
    public void UpdateLevelXP(int bonus)
    {
        switch (bonus)
        {
            case 0:
                levelXpDamage += 1;
                SetRomeNumber(levelXpDamageText, levelXpDamage);
                if (!PrefManager.HasPref(PrefManager.IsShowAdviceTowerUpXpDmgGameScene)
                    && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult) && !PrefManager.HasPref(PrefManager.UnlockLevel))
                {
                    Transform advice = GameObject.Find("Canvas/Panel_up").transform.Find("Panel_Lesson");
                    if (advice != null)
                    {
                        for (int i = 0; i < advice.childCount; i++)
                        {
                            advice.GetChild(i).gameObject.SetActive(false);
                        }
                        advice.GetChild(5).gameObject.SetActive(true);
                        PrefManager.SetPref(PrefManager.IsShowAdviceTowerUpXpDmgGameScene, 1);
                    }
                }
                break;
            case 1:
                levelXpSpeed += 1;
                SetRomeNumber(levelXpSpeedText, levelXpSpeed);
                if (!PrefManager.HasPref(PrefManager.IsShowAdviceTowerUpXpSpeedGameScene)
                    && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult) && !PrefManager.HasPref(PrefManager.UnlockLevel))
                {
                    Transform advice = GameObject.Find("Canvas/Panel_up").transform.Find("Panel_Lesson");
                    if (advice != null)
                    {
                        for (int i = 0; i < advice.childCount; i++)
                        {
                            advice.GetChild(i).gameObject.SetActive(false);
                        }
                        advice.GetChild(4).gameObject.SetActive(true);
                        PrefManager.SetPref(PrefManager.IsShowAdviceTowerUpXpSpeedGameScene, 1);
                    }
                }
                break;
        }
        // After the tower applies the XP upgrade, refreshes the upgrade and XP bars and the button
        // state from it.
        if (tower != null)
        {
            tower.UpdateXpLevel(bonus);
            damageUpdate.fillAmount = RoundToFunc(tower.getDamageUpdateAmount());
            speedUpdate.fillAmount = RoundToFunc(tower.getSpeedUpdateAmount());
            speedXp.fillAmount = RoundToFunc(tower.getSpeedAmount());
            damageXp.fillAmount = RoundToFunc(tower.getDamageAmount());
            IsCanXpLevelUpdate();
        }
    }

    public void updateTower()
    {
        // The first call stores this flag, which is what lets deleteTower and the close routine
        // act.
        if (!PrefManager.HasPref(PrefManager.IsShowAdviceDescMenuTowerGameScene))
        {
            PrefManager.SetPref(PrefManager.IsShowAdviceDescMenuTowerGameScene, 1);
        }

        // Upgrades only while no game, win, lose or bonus menu is up, time is running and this
        // panel is shown.
        if (!game_menu_interface.isGameMenuActive && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.isGameBonusMenuActive && Time.timeScale != 0
            && GetComponent<Animator>().GetBool("show"))
        {
            tower.updateLevel();
        }

        // Lesson step: shows hint child 13, stores its flag even if Panel_Lesson is missing, sets
        // GameParametrs.ISPLAY and closes the menu. The close succeeds because this method already
        // stored the menu flag above.
        if (!PrefManager.HasPref(PrefManager.IsShowAdviceStartWarGameScene) && !PrefManager.HasPref(PrefManager.AutoSaveStageDifficult) && !PrefManager.HasPref(PrefManager.UnlockLevel))
        {
            Transform advice = GameObject.Find("Canvas/Panel_up").transform.Find("Panel_Lesson");
            if (advice != null)
            {
                for (int i = 0; i < advice.childCount; i++)
                {
                    advice.GetChild(i).gameObject.SetActive(false);
                }
                advice.GetChild(13).gameObject.SetActive(true);
            }

            PrefManager.SetPref(PrefManager.IsShowAdviceStartWarGameScene, 1);
            GameParametrs.ISPLAY = true;
            СloseMenu();
        }
    }

    public void deleteTower()
    {
        // Refused until updateTower has stored the menu flag, and under the same menu and pause
        // conditions as an upgrade. Hides the panel before asking the tower to remove itself.
        if (PrefManager.HasPref(PrefManager.IsShowAdviceDescMenuTowerGameScene))
        {
            if (!game_menu_interface.isGameMenuActive && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.isGameBonusMenuActive && Time.timeScale != 0
                    && GetComponent<Animator>().GetBool("show"))
            {
                GetComponent<Animator>().SetBool("show", false);
                tower.deleteTower();
            }
        }
    }

    /// <summary>
    /// Closes the panel on a mouse press that does not land on it, unless the hit object carries
    /// the tower_interface tag.
    /// </summary>
    private void Update()
    {
        if (firstTouch)
        {
            firstTouch = false;
        }
        else
            if (Input.GetMouseButtonDown(0))
            {
                // A ray with zero direction only tests the point under the cursor.
                hitCurrent = Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hitCurrent.transform != null && hitCurrent.collider.CompareTag("tower_interface"))
                {
                    // Returning here also skips the price color update for that frame.
                    return;
                }
                // A press on empty space gives a null collider, which also differs from the
                // panel's own collider and so closes the menu.
                if (hitCurrent.collider != gameObject.GetComponent<Collider2D>())
                {
                    СloseMenu();
                }
            }
        SetPriceUpdateTextColor();
    }

    /// <summary>
    /// Shows red while interface_controller.money is below the stored price and the original color
    /// otherwise, e.g. money 40 against price 50 shows red.
    /// </summary>
    private void SetPriceUpdateTextColor()
    {
        if (price != -1)
        {
            if (interface_controller.money < price)
            {
                updatePrice.color = Color.red;
            }
            else
            {
                updatePrice.color = startColor;
            }
        }
    }

    private void SetRomeNumber(Text text, int number)
    {
        text.text = romeNumber[number];
    }

    /// <summary>
    /// Acts only once IsShowAdviceDescMenuTowerGameScene exists, so the panel cannot be closed in
    /// the early lesson. Hides the tower radius, closes its interface, calls loader.OpenTowers,
    /// hides the panel and clears tower. price keeps its last value, so the color check continues.
    /// </summary>
    private void СloseMenu()
    {
        if (PrefManager.HasPref(PrefManager.IsShowAdviceDescMenuTowerGameScene))
        {
            if (tower != null)
            {
                tower.radius.parent.GetComponent<Animator>().SetBool("show", false);
                if (tower.towerInterface != null)
                {
                    tower.towerInterface.Close();
                }
                if (loader != null)
                {
                    loader.OpenTowers();
                }
            }
            GetComponent<Animator>().SetBool("show", false);
            tower = null;
        }
    }
}
