/*
 * Drives a build button for one weapon type. init picks an icon prefab by type (0 to 3), hands it
 * localType and a sprite, and shows the price from the matching level_loader table. It then parses
 * that price text so Update can turn it red whenever money is below it. A tap passes menu,
 * tutorial, time-scale and reload checks before activateIco moves the icon onto the button. For
 * land guns, activateIco also shows the bounds of every active tower. StartReload blocks taps
 * while reloadImage fills over timeReloading seconds of unpaused time. Close and Open switch the
 * locked look, but only after init has run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class button_gun_script : MonoBehaviour {

    private Transform cashTransform;
    private GameObject gun_ico;
    private int type;//Тип пушки - 0 - сухопутная, 1 - бомбы, 2 - зенитки, 3 - бомбы помощники
    private bool isInit;

    //Иконки
    public GameObject priceText;
    public GameObject ico;
    public GameObject close;
    public Sprite gun_ico_sprite;


    /// <summary>
    /// -1 means no usable price, and Update then leaves the text color alone.
    /// </summary>
    private int price = -1;
    private Text priceTextCash;
    private Color startColor;

    public Image reloadImage;

    /// <summary>
    /// False only while WaitReloading runs. OnMouseDown requires it to be true.
    /// </summary>
    private bool isReload = true;
    public float timeReloading = 10f;
    public void Close()
    {
        // Before init the children keep whatever state the scene gave them.
        if (isInit)
        {
            GetComponent<BoxCollider2D>().enabled = false;
            priceText.SetActive(false);
            ico.SetActive(false);
            close.SetActive(true);
        }
    }
    public void Open()
    {
        if (isInit)
        {
            GetComponent<BoxCollider2D>().enabled = true;
            priceText.SetActive(true);
            ico.SetActive(true);
            close.SetActive(false);
        }
    }

    public void init(int type, int localType)
    {
        this.type = type;
        cashTransform = transform;
        priceText.SetActive(true);
        ico.SetActive(true);
        close.SetActive(false);
        // The "Air" child is optional and is shown when present.
        Transform air = cashTransform.Find("Air");
        if (air != null)
        {
            air.gameObject.SetActive(true);
        }

        // Land guns read entry 0 of towerParametrs[localType]. The other types index their own
        // table directly by localType.
        if (type == 0) //Сухопутная
        {
            gun_ico = (GameObject)Instantiate(Resources.Load("prefabs/interface/game/gun_ico_2_0"));
            // Land guns use the inspector sprite gun_ico_sprite, while the other types use the ico
            // image's sprite. Types 2 and 3 also pass this button to the icon.
            gun_ico.GetComponent<GunIcoController2_0>().Init(0, localType, gun_ico_sprite);

            Text t = priceText.GetComponent<Text>();
            gun_parametrs par = level_loader.towerParametrs[localType][0];
            t.text = par.price.ToString();
        }
        if (type == 1)//Бомбы
        {
            gun_ico = (GameObject)Instantiate(Resources.Load("prefabs/interface/game/gun_ico_2_0"));
            gun_ico.GetComponent<GunIcoController2_0>().Init(1, localType, ico.GetComponent<Image>().sprite);

            Text t = priceText.GetComponent<Text>();
            gun_parametrs par = level_loader.bombParametrs[localType];
            t.text = par.price.ToString();
        }
        if (type == 2)//Зенитки
        {
            gun_ico = (GameObject)Instantiate(Resources.Load("prefabs/interface/game/aim_air_ico_2_0"));
            gun_ico.GetComponent<GunIcoController2_0>().Init(2, localType, ico.GetComponent<Image>().sprite,this);

            Text t = priceText.GetComponent<Text>();
            gun_parametrs par = level_loader.planeParametrs[localType];
            t.text = par.price.ToString();
        }
        if (type == 3)//Бомбы помощники
        {
            gun_ico = (GameObject)Instantiate(Resources.Load("prefabs/interface/game/aim_bomb_help_ico_2_0"));
            gun_ico.GetComponent<GunIcoController2_0>().Init(3, localType, ico.GetComponent<Image>().sprite, this);

            Text t = priceText.GetComponent<Text>();
            gun_parametrs par = level_loader.bombHelpParametrs[localType];
            t.text = par.price.ToString();
        }

        // Set before the price parse, so Close and Open work even if the parse fails.
        isInit = true;

        // The price is read back from the displayed text. Example: text "120" gives price 120, and
        // with money at 100 Update colors it red. Non-numeric text leaves price at -1.
        try
        {
            priceTextCash = priceText.GetComponent<Text>();
            price = int.Parse(priceTextCash.text);
            startColor = priceTextCash.color;
        }
        catch
        {
            price = -1;
        }
    }

    public void activateIco()//Нажатие на пушку
    {
        // The icon instantiated in init is reused: each tap moves it to this button and shows it.
        gun_ico.transform.position = transform.position;
        gun_ico.SetActive(true);

        if (type == 0) {
            // Walks three nesting levels under level_factory.towers and calls visibleBound only on
            // active objects at the deepest level.
            for (int i=0;i<level_factory.towers.childCount;i++)
            {
                for (int j = 0; j<level_factory.towers.GetChild(i).childCount;j++) 
                {
                    for (int k = 0; k < level_factory.towers.GetChild(i).GetChild(j).childCount; k++)
                    {
                        if (level_factory.towers.GetChild(i).GetChild(j).GetChild(k).gameObject.activeSelf)
                        {
                            level_factory.towers.GetChild(i).GetChild(j).GetChild(k).GetComponent<tower_controller>().visibleBound(true);
                        }
                    }
                }
            }
        }
    }

    void Update()
    {
        // Checked every frame so the color follows money as it changes.
        if (price != -1)
        {
            if (interface_controller.money < price)
            {
                priceTextCash.color = Color.red;
            }
            else
            {
                priceTextCash.color = startColor;
            }
        }
    }

    public void StartReload() {
        StartCoroutine(WaitReloading());
    }
    IEnumerator WaitReloading()
    {
        // Taps stay blocked until the loop ends and isReload is set back.
        isReload = false;
        reloadImage.fillAmount = 0;
        float time = 0;
        bool firstFrame = true;
        while (time < timeReloading)
        {
            // Time only advances while ISPLAY is true, so pausing freezes the fill. Example:
            // timeReloading 10 and deltaTime 0.02 raise the fill by 0.002 per frame, finishing
            // after 500 unpaused frames.
            yield return new WaitForEndOfFrame();
            if (GameParametrs.ISPLAY)
            {
                if (firstFrame)
                {
                    firstFrame = false;
                }
                time += Time.deltaTime;
                reloadImage.fillAmount = time / timeReloading;
            }
        }
        isReload = true;
    }

    public void OnMouseDown()
    {
        // Ignored before init and while the pause, win, lose or bonus menu is open.
        if (isInit && !game_menu_interface.isGameMenuActive && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.isGameBonusMenuActive)
        {
            // Non-land buttons need one of the two prefs; land guns pass regardless.
            if (PrefManager.HasPref(PrefManager.IsShowAdviceOpenMenuTowerGameScene) || PrefManager.HasPref(PrefManager.UnlockLevel) || type == 0)
            {
                // While a lesson is shown, only land guns respond.
                if (!LessonInstallController.ISLESSONSHOWNOW || type == 0)
                {
                    // A zero time scale, which the pause menu sets, or a running reload blocks the
                    // tap.
                    if (Time.timeScale != 0 && isReload)
                    {
                        activateIco();
                    }
                }
            }
        }
    }


}
