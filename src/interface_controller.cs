/*
 * Keeps the level's money, wave and life as statics that any script can change, and writes them to
 * the top-panel texts. Each Text is found by its path under Interface Camera on first use. Start
 * zeroes or restores the bonus statistics from the autosave, clears the static menu flags and
 * loads the bonus menu parameters. Update opens the pause menu on Escape.
 */
using UnityEngine;
using UnityEngine.UI;
public class interface_controller : MonoBehaviour
{
	static Text waveText = null; // когда нужно использовать обращении без <gameObject.text> .отображаемое кол-во волн
	static Text lifeText;
	static Text moneyText;

	public static int money;
	public static int wave;
	public static int life;
	public static int earnMoneyToBonus;
	public static int earnLifeToBonus;
	public static int startLife;
	public static int startMoney;
	public static int maxWave;
	public static int spendMoney;
	public static int totalMoney;

	public GameObject menu;
	public GameObject winMenu;
	public GameObject loseMenu;

	public GameBonusMenuController bonusMenu;

	void Start()
	{
		if (!PrefManager.HasPref(PrefManager.AutoSaveIdLevel)) // Если нет сохраненки,то все параметры на 0,так как все они суммируются при загрузке игры с сохранки
        {
			spendMoney = 0;
			earnLifeToBonus = 0;
			earnMoneyToBonus = 0;
        }
        else
        {
			spendMoney = PrefManager.GetIntPref(PrefManager.AutoSaveSpendMoney);
			earnLifeToBonus = PrefManager.GetIntPref(PrefManager.AutoSaveEarnLifeToBonus);
			earnMoneyToBonus = PrefManager.GetIntPref(PrefManager.AutoSaveEarnMoneyToBonus);
		}

		WinGameMenu.IsShow = false;
		LoseGameMenu.IsShow = false;
		game_menu_interface.isGameMenuActive = false;
		GameBonusMenuController.isGameBonusMenuActive = false;

		bonusMenu.LoadParametrs();
	}

	/// <summary>
	/// Any drop is added to spendMoney; for example, setting 120 to 70 adds 50. Gains are not
	/// counted. If the Text is not found, the value still changes.
	/// </summary>
	public static void setMoney(int money)
	{
		if (moneyText == null) // инициализируем компонент текста в меню
        {
			GameObject FindObj = GameObject.Find("Interface Camera");
			if (FindObj != null)
			{
				Transform findUpPanel = FindObj.transform.Find("Canvas/Panel_up/money/Text");
				if (findUpPanel != null)
				{
					moneyText = findUpPanel.GetComponent<Text>();
				}
			}
		}
		
        if (money < interface_controller.money)
        {
			spendMoney += interface_controller.money - money;
		}
		interface_controller.money = money;
        if (moneyText != null)
        {
			moneyText.text = money.ToString();// задаем количество денег
		}	
	}

	public static void setWave(int wave) // задаем количество волн
	{
        if (waveText == null) // инициализируем компонент текста в меню. отображаемое кол-во волн
		{
			waveText = GameObject.Find("Interface Camera").transform.Find("Canvas").Find("Panel_up").Find("wave").Find("Text").GetComponent<Text>();
		}

		interface_controller.wave = wave;
		// Shown as current/maxWave, for example 3/10, so maxWave must be set before the first
		// call.
		waveText.text = wave.ToString() + "/" + interface_controller.maxWave;
	}

	public static void setLife()
	{
        if (lifeText == null) // инициализируем компонент текста в меню. колличество жизней
		{
			lifeText = GameObject.Find("Interface Camera").transform.Find("Canvas").Find("Panel_up").Find("live").Find("Text").GetComponent<Text>();
		}
		
        if (lifeText != null)
        {
            lifeText.text = life.ToString();
        }

        // At 15 lives or fewer, each call asks the add-life button to show itself, if that button
        // is found.
        if (life <= 15)
        {
            Transform findAddLifeButton = GameObject.Find("Interface Camera").transform.Find("Canvas").Find("Panel_up").Find("AddLiveNow");

            if (findAddLifeButton != null)
            {
                findAddLifeButton.GetComponent<AddLiveButtonController>().CallButton();
            }
        }
    }

	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape does nothing while the win or lose screen is open.
			if (!winMenu.activeSelf && !loseMenu.activeSelf)
			{
				menu.SetActive(true);
			}
		}
	}
 
} // END class interface_controller : MonoBehaviour <<<<<<<<<<<<<<<<<<<<<<< END OF FILE
