/*
 * Daily-visit reward panel. The first run seeds the day counter, the last-visit time and zero
 * bonuses; later runs compare the current time with the stored visit. A return between 24 and 48
 * hours later advances the day, shows the panel and stores money and damage bonuses that grow per
 * day up to maxDays, while a gap over 48 hours resets them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RewardController : MonoBehaviour
{

    public Text daysText, moneyText, bonusDamageText;
    public Animator animatorReward;
    int day, money, dmg;
    public int maxDays;
    public int bonusMoney;
    public int bonusDmg;

    // Use this for initialization
    void Start ()
    {
        gameObject.SetActive(false);
        if (!PrefManager.HasPref(PrefManager.DaysPlay))
        {
            PrefManager.SetPref(PrefManager.DaysPlay, 1);
            PrefManager.SetPref(PrefManager.LastDateVisit, DateTime.Now.ToString());
            PrefManager.SetPref(PrefManager.RewardBonusDmg, 0);
            PrefManager.SetPref(PrefManager.RewardBonusMoney, 0);
        }
        else
        {
            GetRewards();
        }

    }

    void GetRewards()
    {
        DateTime currDate = DateTime.Now;
        TimeSpan timeLastVisit = currDate - Convert.ToDateTime(PrefManager.GetStringPref(PrefManager.LastDateVisit));
        // Both bounds are exclusive: a return after 30 hours counts, while exactly 24 or 48 hours,
        // or less than 24, changes nothing here.
        if (timeLastVisit.TotalHours > 24f && timeLastVisit.TotalHours < 48f)
        {
            gameObject.SetActive(true);

            day = PrefManager.GetIntPref(PrefManager.DaysPlay) + 1;
            PrefManager.SetPref(PrefManager.DaysPlay, day);

            daysText.text = day.ToString();
            if (day > maxDays)
            {
                day = maxDays;
            }

            // Bonuses start at zero on day 1: with bonusMoney 5 and day 3, money is 10. Past
            // maxDays the capped day is used, while daysText above shows the uncapped count.
            money = bonusMoney * (day - 1);
            dmg = bonusDmg * (day - 1);

            moneyText.text = ": +" + money.ToString() + "%";
            bonusDamageText.text = ": +" + dmg.ToString() + "%";

            PrefManager.SetPref(PrefManager.RewardBonusMoney, money);
            PrefManager.SetPref(PrefManager.RewardBonusDmg, dmg);
        }

        if (timeLastVisit.TotalHours > 24f)
        {
            // The stored visit time only moves after a gap over 24 hours, so shorter returns keep
            // measuring from the older visit.
            PrefManager.SetPref(PrefManager.LastDateVisit, currDate.ToString());
        }

        if(timeLastVisit.TotalHours > 48f)
        {
            PrefManager.SetPref(PrefManager.DaysPlay, 1);
            PrefManager.SetPref(PrefManager.RewardBonusDmg, 0);
            PrefManager.SetPref(PrefManager.RewardBonusMoney, 0);
        }
    }

    public void Close()
    {
        animatorReward.SetBool("Close", true);
    }

    public void OFFPanel()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Close();
        }
    }
}
