/*
 * Keeps the shop's coin total and experience level in static fields, so static helpers called from
 * other shop scripts can read, spend and redisplay them. LoadParametrs must run first. It binds
 * the static Text fields from the inspector and loads or seeds both values from PrefManager. It
 * resets both to fixed values when the shown experience text is out of range or unreadable, then
 * starts the store and price loading. SetMoneyText is the one spending path and saves every
 * change; LoadGame and Update hand control to the fade and frame-rate helpers.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MagazineController : MonoBehaviour {

    public static int money;
	public static int expirience;
	public int startMoney;
	public int startXP;
    public static Text moneyText;
	public static Text expirienceText;
	public Text moneyTextUnStatic;
	public Text expirienceTexUnStatic;
    public FadeController fade;
    public Purchaser purchaser;


    public void LoadParametrs()
    {
		// The static text references are null until this runs; SetMoneyText, SetExpirienceText and
		// the Refrash methods all write through them.
		moneyText = moneyTextUnStatic;
		expirienceText = expirienceTexUnStatic;
        if (PrefManager.HasPref(PrefManager.MagazineMoney))
        {
            money = PrefManager.GetIntPref(PrefManager.MagazineMoney);
        }
        else
        {
            money = startMoney;
			PrefManager.SetPref (PrefManager.MagazineMoney, money);
			// report to earn table
			GPSManager.ReportToEarnTable(startMoney);
        }

        if (PrefManager.HasPref(PrefManager.MagazineExpirienceLevel))
        {
            expirience = PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel);
        }
        else
        {
			expirience = startXP;
			PrefManager.SetPref (PrefManager.MagazineExpirienceLevel, expirience);
			// Experience points are stored as level times 100; for example, a start level of 3
			// gives 300.
			PrefManager.SetPref (PrefManager.MagazineExpirience, expirience * 100f);
        }

		// Spending zero only refreshes the label, saves the current money and reports 0 to the
		// spend table.
		SetMoneyText (0);
        SetExpirienceText();

		// Runs after the texts are set because it checks the value just written to the experience
		// label.
		TestForException ();

        purchaser.InitializePurchasing();
        // Slot 6 holding "ERROR" is taken to mean prices were not yet fetched, so the coroutine
        // fills them from the store.
        if (PrefManager.GetStringPref(PrefManager.stringItemDonate, 6) == "ERROR")
        {
			StartCoroutine(purchaser.LoadStingItemsDonate());
        }
    }

    private void TestForException()
    {
        int exceptionMoney = 3000;
        int exceptionXp = 12;
        try
        {
            // A shown level above 100 in magnitude, or text that int.Parse rejects, resets money
            // to 3000 and the level to 12 (1200 points).
            if (Mathf.Abs(int.Parse(expirienceText.text)) > 100)
            {
                money = exceptionMoney;
                PrefManager.SetPref(PrefManager.MagazineMoney, exceptionMoney);
                expirience = exceptionXp;
                PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, exceptionXp);
                PrefManager.SetPref(PrefManager.MagazineExpirience, exceptionXp * 100f);
            }
        }
        catch
        {
            money = exceptionMoney;
            PrefManager.SetPref(PrefManager.MagazineMoney, exceptionMoney);
            expirience = exceptionXp;
            PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, exceptionXp);
            PrefManager.SetPref(PrefManager.MagazineExpirience, exceptionXp * 100f);
        }
        SetMoneyText(0);
        SetExpirienceText();
    }


    public static void RefrashMoneyAfterAD()
    {
        money = PrefManager.GetIntPref(PrefManager.MagazineMoney);
        moneyText.text = money.ToString();
    }

    public static void RefrashXpAfterAD()
    {
        expirience = PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel);
        expirienceText.text = expirience.ToString();
    }

	public static bool SetMoneyText(int moneyBuy)
    {
        // Deducts only when affordable. With 500 coins, a cost of 200 leaves 300 and returns true,
        // while a cost of 600 returns false and changes nothing.
        if (moneyBuy <= money)
        {
            money = money - moneyBuy;
			moneyText.text = money.ToString ();
			PrefManager.SetPref (PrefManager.MagazineMoney, money);
			// report to spend table
			GPSManager.ReportToSpendTable(moneyBuy);
			return true;
        }
        else
        {
            return false;
        }
    }

	public static void SetExpirienceText()
	{
		expirienceText.text = expirience.ToString ();
		PrefManager.SetPref (PrefManager.MagazineExpirienceLevel, expirience);
	}



    public void LoadGame()
    {
        if (FadeController.isClose)
        {
			fps_Controller.Activate (0.5f);
			// An id of -1 records the current time as the last visit before leaving.
			if (PreLoadSceneController.idLevel == -1)
			{
				DateTime now = DateTime.Now;
				PrefManager.SetPref(PrefManager.LastDateVisit, now.ToString());
			}
            StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
        }
    }

	void Update()
	{
		if (Input.GetMouseButtonDown (0)) {
			fps_Controller.Activate (0.1f);		// for test performance optimize
		}
	}

}
