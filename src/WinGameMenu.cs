/*
 * Runs the victory screen and applies its rewards. Win locks the gameplay buttons and then
 * branches. A normal stage computes the bonus coefficients, XP, money and score and writes them
 * through PrefManager. A bonus round grants one random bonus and keeps the best score. An arena
 * win grants a random bonus that grows with the day counter and then advances that counter.
 * Coroutines animate the counters, the star fill and the XP bar, and a finished rewarded ad adds a
 * tenth of earnMoney. CountBonusCoef must run before CountXPlevel and SaveGameProgress, because
 * both read coefBonusMoney and coefBonusLife.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Advertisements;
using System;

public class WinGameMenu : MonoBehaviour
{
    public Button gameMenu, play, stop, acsel_on, acsel_off, start;
    public Text scoreText, moneyText, bonusMoneyText, xpText;
    public FadeController fade;
    public static bool IsShow = false;
    /// <summary>
    /// Set only by SaveGameProgress and read by the ad bonus. Arena and bonus-round wins leave it
    /// holding its previous value.
    /// </summary>
    public static int earnMoney = 0;

    public Text levelNowText, levelNextText;
    public Image progressBarImage, championStars, platinumStars, goldStars, silverStars, bronzeStars;
    public float timeToAnimation;
    private float coefBonusMoney, coefBonusLife;
    public bool isArena, isBonusRound;
    public Text text_dmg, text_speed, text_xp, text_money;
    public GameObject buttons, bonuses;
    /// <summary>
    /// Base money and XP earned per life unit; both are divided by perOneLife, so they apply per
    /// twentieth of startLife.
    /// </summary>
    private float moneyForOneLife = 10f;
    private float xpForOneLife = 2.223f;

    public void Win()
    {
        gameObject.SetActive(true);
        IsShow = true;
        // The coroutines below use Time.deltaTime and WaitForSeconds, which follow the time scale,
        // so the scale is restored to normal first.
        camera_controller.SetTimeScale(1.0f);

        gameMenu.enabled = false;
        play.enabled = false;
        stop.enabled = false;
        acsel_on.enabled = false;
        acsel_off.enabled = false;
        start.enabled = false;

        if (!isArena)
        {
            if (!isBonusRound)
            {
                // Order matters here. XP is computed before SaveGameProgress writes this stage's
                // score, so on a first clear neither method finds a stored score.
                CountBonusCoef();
                CountXPlevel();

                SaveGameProgress();
                SaveProgressStage();

                // Skipped when idStage is -1.
                if (PreLoadSceneController.idStage != -1)
                    GreatEqualizer();

                GPSManager.ReportScores();
                GPSManager.UnlockAchivements();
            }
            else
            {
                CountBonusRoundWinArena();
                SaveGameBonusRoundProgress();
                StartCoroutine(AnimateStars());

                GPSManager.ReportScores();
                GPSManager.UnlockAchivements();
            }
        }
        else
        {
            CountBonusWinArena();
            WinArena();
        }

        // Runs on every branch, so the autosave keys are gone after any win.
        DeleteAutoSave();

        GPSManager.ReportToXpTable(PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel));
        GPSManager.NumEnemiesDestroy();
    }

    private void GreatEqualizer()
    {
        // A running value kept across wins. Levels 0 and 1 move it at half rate.
        float greatEqualizer = PrefManager.GetFloatPref(PrefManager.GreatEqualizer);
        float diffcoefGE = 1;

        if(PreLoadSceneController.idLevel <= 1)
            diffcoefGE = 0.5f;

        // Full life adds 3, more than 75% of startLife adds 2, more than 50% adds 1, and anything
        // lower adds nothing. For example, with startLife 20 and life 16: 16 > 15, so it adds 2,
        // or 1 when idLevel ≤ 1.
        if (interface_controller.life == interface_controller.startLife) greatEqualizer += 3 * diffcoefGE;
        else if (interface_controller.life > 15 * (interface_controller.startLife / 20.0f)) greatEqualizer += 2 * diffcoefGE;
        else if (interface_controller.life > 10 * (interface_controller.startLife / 20.0f)) greatEqualizer += 1 * diffcoefGE;

        if (greatEqualizer > 8) greatEqualizer = 8;

        // The floor is -6 while UnlockLevel is below 2 and -4 afterwards. This method only adds,
        // so a floor only changes a stored value that is already lower.
        if (PrefManager.GetIntPref(PrefManager.UnlockLevel) < 2)
        {
            if (greatEqualizer < -6) greatEqualizer = -6;
        }
        else
        {
            if (greatEqualizer < -4) greatEqualizer = -4;
        }

        PrefManager.SetPref(PrefManager.GreatEqualizer, greatEqualizer);
    }

    private void DeleteAutoSave()
    {
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIdLevel);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIsShowAddLife);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIsShowAddLifeLose);
    }

    private void CountBonusRoundWinArena()
    {
        float bonusRange;
        // Random.Range with int arguments excludes the upper bound, so index is 0 to 3.
        int index = UnityEngine.Random.Range(0, 4);
        float diffcoefBR = 1;

        if (PrefManager.HasPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage))
            diffcoefBR = 0.5f;

        if (!PrefManager.HasPref(PrefManager.LevelStageScore, 0, -1))
            index = 2;

        float diff = GameParametrs.DIFFICULT;

        // Remaps difficulty: -1 becomes 0, -2 becomes -0.5, 0 becomes 0.5 and 2 becomes 1.5. Other
        // values such as 1 stay as they are, and the int cast drops any fraction before matching.
        switch ((int)diff)
        {
            case -1:
                diff = 0f; break;
            case -2:
                diff = -0.5f; break;
            case 0:
                diff = 0.5f; break;
            case 2:
                diff = 1.5f; break;
        }

        switch (index)
        {
            case 0:
                // Scales by the share of life kept. For example, full life on a first clear with
                // diff 0.5 gives 1 × 5.5 = 5.5, which rounds to +6 damage; the money case gives
                // 550.
                bonusRange = diffcoefBR * (1.0f) * ((float)interface_controller.life / interface_controller.startLife) * (6.0f - diff);
                // Adding 0.5 and truncating rounds half up for positive values.
                bonusRange = (int)(bonusRange + 0.5f);

                text_dmg.text = "+" + bonusRange;
                text_dmg.transform.parent.gameObject.SetActive(true);

                PrefManager.SetPref(PrefManager.BonusDamage, PrefManager.GetIntPref(PrefManager.BonusDamage) + (int)bonusRange);
                break;

            case 1:
                bonusRange = diffcoefBR * (1.0f) * ((float)interface_controller.life / interface_controller.startLife) * (6.0f - diff);
                bonusRange = (int)(bonusRange + 0.5f);

                text_speed.text = "+" + bonusRange;
                text_speed.transform.parent.gameObject.SetActive(true);

                PrefManager.SetPref(PrefManager.BonusAS, PrefManager.GetIntPref(PrefManager.BonusAS) + (int)bonusRange);
                break;

            case 2:
                bonusRange = diffcoefBR * (100.0f) * ((float)interface_controller.life / interface_controller.startLife) * (6.0f - diff);
                bonusRange = (int)(bonusRange + 0.5f);

                text_money.text = "+" + bonusRange;
                text_money.transform.parent.gameObject.SetActive(true);

                PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + (int)bonusRange);
                PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + (int)bonusRange);

                GPSManager.ReportToEarnTable((int)bonusRange);
                break;

            case 3:
                bonusRange = 1.0f;

                text_xp.text = "+" + (int)bonusRange;
                text_xp.transform.parent.gameObject.SetActive(true);

                // Raises the level by exactly one, since (int)(1.5) is 1.
                int currentLevel = PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel) + (int)(bonusRange + 0.5f);

                // Sets XP to the new level's threshold plus 0.01, so XP / XPtoLevelUP truncates to
                // currentLevel. Any partial progress toward the next level is dropped.
                float earnXP = level_loader.XPtoLevelUP * currentLevel + 0.01f;

                PrefManager.SetPref(PrefManager.MagazineExpirience, earnXP);
                PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, currentLevel);
                break;
        }
    }

    private void CountBonusWinArena()
    {
        // Day-scaled rewards apply only once DaysPlay exists. WinArena runs after this method, so
        // the bonus uses the day count from before this win.
        if (PrefManager.HasPref(PrefManager.DaysPlay))
        {
            int index = UnityEngine.Random.Range(0, 4);
            int day = PrefManager.GetIntPref(PrefManager.DaysPlay);
            int addDmgAS, addGold;

            switch (index)
            {
                case 0:
                    addDmgAS = 3 + day;
                    // 3 + day is capped at 5, so from day 2 on the bonus is +5.
                    if (addDmgAS > 5) addDmgAS = 5;

                    text_dmg.text = "+" + addDmgAS;
                    text_dmg.transform.parent.gameObject.SetActive(true);

                    PrefManager.SetPref(PrefManager.BonusDamage, PrefManager.GetIntPref(PrefManager.BonusDamage) + addDmgAS);
                    break;

                case 1:
                    addDmgAS = 3 + day;
                    if (addDmgAS > 5) addDmgAS = 5;

                    text_speed.text = "+" + addDmgAS;
                    text_speed.transform.parent.gameObject.SetActive(true);

                    PrefManager.SetPref(PrefManager.BonusAS, PrefManager.GetIntPref(PrefManager.BonusAS) + addDmgAS);
                    break;

                case 2:
                    addGold = 300 + day * 50;
                    // 300 + 50 per day is capped at 500 from day 4 on.
                    if (addGold > 500) addGold = 500;

                    text_money.text = "+" + addGold;
                    text_money.transform.parent.gameObject.SetActive(true);

                    PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + addGold);
                    PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + addGold);

                    GPSManager.ReportToEarnTable(addGold);
                    break;

                case 3:
                    float bonusRange = 1.0f + 0.3f * day;
                    // The level gain is 1 + 0.3 × day, capped at 2 and rounded: day 0 and day 1
                    // give +1, and day 2 onward gives +2.
                    if (bonusRange > 2.0f) bonusRange = 2.0f;

                    text_xp.text = "+" + (int)(bonusRange + 0.5f);
                    text_xp.transform.parent.gameObject.SetActive(true);

                    int currentLevel = PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel) + (int)(bonusRange + 0.5f);

                    float earnXP = level_loader.XPtoLevelUP * currentLevel + 0.01f;

                    PrefManager.SetPref(PrefManager.MagazineExpirience, earnXP);
                    PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, currentLevel);
                    break;
            }
        }
        else
        {
            // The first arena win, before DaysPlay exists, always grants one level.
            text_xp.text = "+" + 1;
            text_xp.transform.parent.gameObject.SetActive(true);

            int currentLevel = PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel) + 1;

            float earnXP = level_loader.XPtoLevelUP * currentLevel + 0.01f;

            PrefManager.SetPref(PrefManager.MagazineExpirience, earnXP);
            PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, currentLevel);
        }
    }

    private void WinArena()
    {
        if (PrefManager.HasPref(PrefManager.DaysPlay))
        {
            // Advances the day counter and reports the new value. The first win only stores 1 and
            // does not report.
            int day = PrefManager.GetIntPref(PrefManager.DaysPlay) + 1;
            PrefManager.SetPref(PrefManager.DaysPlay, day);

            GPSManager.ReportToRewardTable(day);
        }
        else
        {
            PrefManager.SetPref(PrefManager.DaysPlay, 1);
        }

        StartCoroutine(AnimateStars());
    }

    public void OpenBonus()
    {
        // Replaces the button group with the bonus panel.
        buttons.SetActive(false);
        bonuses.SetActive(true);
    }

    //---------------------
    //Bonus
    //---------------------
    private void CountBonusCoef()
    {
        // Number of lives worth one twentieth of startLife.
        float perOneLife = interface_controller.startLife / 20.0f;

        // A life ratio that drops as more lives come from bonuses. For example, with startLife 20,
        // life 18 and earnLifeToBonus 4: the bonus term is (int)(1 × 4 / 2 + 0.5) = 2, so 18 / 20
        // = 0.9.
        coefBonusLife = (float)interface_controller.life / (interface_controller.life + (int)(perOneLife * interface_controller.earnLifeToBonus / 2 + 0.5f));

        // A money ratio that works the same way. With earnMoneyToBonus at 0 and totalMoney above 0
        // it equals 1.
        coefBonusMoney = interface_controller.totalMoney / (interface_controller.totalMoney + 2 * level_loader.coefMoney * perOneLife * interface_controller.earnMoneyToBonus);
    }

    //---------------------
    //XP
    //---------------------
    private void SetXPtext(int now)
    {
        levelNowText.text = now + "xp";
        levelNextText.text = (now + 1) + "xp";
    }

    private void CountXPlevel()
    {
        int currentLevel = PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel);

        SetXPtext(currentLevel);

        // With no stored XP, the player starts exactly at the first level threshold.
        float currentXP = level_loader.XPtoLevelUP;

        if (PrefManager.HasPref(PrefManager.MagazineExpirience))
            currentXP = PrefManager.GetFloatPref(PrefManager.MagazineExpirience);

        float prevLevel = level_loader.XPtoLevelUP * currentLevel;
        float nextLevel = level_loader.XPtoLevelUP * (currentLevel + 1);

        // Fraction of the way from the current level's threshold toward the next one; this is the
        // bar's starting fill.
        float relationNow = Mathf.Abs(prevLevel - currentXP) / level_loader.XPtoLevelUP;;

        float diff = GameParametrs.DIFFICULT;

        switch ((int)diff)
        {
            case -1:
                diff = 0; break;
            case -2:
                diff = -0.5f; break;
            case 0:
                diff = 0.5f; break;
            case 2:
                diff = 1.5f; break;
        }

        float lifeWin = interface_controller.life;
        float perOneLife = interface_controller.startLife / 20.0f;
        // Lives above 75% of startLife count one third each. For example, with startLife 20 and
        // life 20: 15 + 5 / 3 ≈ 16.67.
        lifeWin = (perOneLife * 15) + (lifeWin - (perOneLife * 15)) / 3;

        // For example, with both coefficients 1, coefXP 1, perOneLife 1, lifeWin 16.67 and diff
        // 0.5: 2.223 × 16.67 × 3.5 ≈ 129.7 XP.
        float earnXP = coefBonusMoney * coefBonusLife * level_loader.coefXP * (xpForOneLife / perOneLife * lifeWin) * (4 - diff);

       // Values at or below 0, or above 400, are replaced by 100.1.
       if (earnXP <= 0 || earnXP > 400) earnXP = 100.1f;

        // On a replayed stage the XP is cut to a third if it does not exceed the stored stage
        // score, and by 20% otherwise.
        if (PrefManager.HasPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage))
        {
            if (earnXP <= PrefManager.GetFloatPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage))
                earnXP /= 3;
            else
                earnXP -= earnXP * 20 / 100; //xp -20%
        }

        currentXP += earnXP;

        // Level is total XP divided by XPtoLevelUP, truncated.
        int endLevel = (int)(currentXP / level_loader.XPtoLevelUP);

        float prevLevel2 = level_loader.XPtoLevelUP * endLevel;
        float nextLevel2 = level_loader.XPtoLevelUP * (endLevel + 1);

        float relationNow2 = Mathf.Abs(prevLevel2 - currentXP) / level_loader.XPtoLevelUP;

        // The bar animates from the old level and fraction to the new ones. The new values are
        // saved right after, without waiting for the animation.
        StartCoroutine(AnimateProgressBar(endLevel, currentLevel, relationNow2, relationNow));
        StartCoroutine(AnimateStars());

        PrefManager.SetPref(PrefManager.MagazineExpirience, currentXP);
        PrefManager.SetPref(PrefManager.MagazineExpirienceLevel, endLevel);

        xpText.text = ((int)earnXP).ToString();
    }

    private void SaveGameBonusRoundProgress()
    {
        // Example: totalMoney 100, spendMoney 50 and DIFFICULT 1 give (200 − 50) × 2 = 300.
        int score = (int)((2 * interface_controller.totalMoney - interface_controller.spendMoney) * (3 - GameParametrs.DIFFICULT) + 0.5f);

        // Score, lives and difficulty are written on a first clear, or only when the new score
        // beats the stored one.
        if (PrefManager.HasPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage))
        {
            if (score > PrefManager.GetIntPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage))
            {
                PrefManager.SetPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, score);
                PrefManager.SetPref(PrefManager.LevelStageLifes, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, interface_controller.life);
                PrefManager.SetPref(PrefManager.LevelStageDiff, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, GameParametrs.DIFFICULT);
            }
        }
        else
        {
            PrefManager.SetPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, score);
            PrefManager.SetPref(PrefManager.LevelStageLifes, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, interface_controller.life);
            PrefManager.SetPref(PrefManager.LevelStageDiff, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, GameParametrs.DIFFICULT);
        }
    }

    private void SaveGameProgress()
    {
        float diff = GameParametrs.DIFFICULT;

        switch ((int)diff)
        {
            case -1:
                diff = 0f; break;
            case -2:
                diff = -0.5f; break;
            case 0:
                diff = 0.5f; break;
            case 2:
                diff = 1.5f; break;
        }

        //money
        float lifeWin = interface_controller.life;
        float perOneLife = interface_controller.startLife / 20.0f;
        lifeWin = (perOneLife * 15) + (lifeWin - (perOneLife * 15)) / 3;

        // For example, with both coefficients 1, coefMoney 1, perOneLife 1, lifeWin 16.67 and diff
        // 0.5: 10 × 16.67 × 4.5 ≈ 750.
        earnMoney = (int)(coefBonusMoney * coefBonusLife * level_loader.coefMoney * (moneyForOneLife / perOneLife * lifeWin) * (5 - diff) + 0.5f);

        //magazine bonus
        earnMoney = (int)(earnMoney * (1.0f + PrefManager.GetIntPref(PrefManager.PlayerBonus, 2) / 100.0f) + 0.5f);

        // Values at or below 0, or at 8000 and above, are replaced by 575 × coefMoney, rounded.
        if (earnMoney <= 0 || earnMoney >= 8000) earnMoney = (int)(level_loader.coefMoney * 575 + 0.5f);

        //reward bonus
        if (PrefManager.HasPref(PrefManager.RewardBonusMoney))
        {
            earnMoney = (int)(earnMoney * (1.0f + PrefManager.GetIntPref(PrefManager.RewardBonusMoney) / 100.0f) + 0.5f);
        }

        // This check runs before the score below is written. A replay gets a third of the money
        // (integer division), and a first clear records this level and stage as unlocked.
        if (PrefManager.HasPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage))
        {
            earnMoney /= 3;
        }
        else
        {
            PrefManager.SetPref(PrefManager.UnlockLevel, PreLoadSceneController.idLevel);
            PrefManager.SetPref(PrefManager.UnlockStage, PreLoadSceneController.idStage);  
        }

        PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + earnMoney);
        PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + earnMoney);
        GPSManager.ReportToEarnTable(earnMoney);


        //Score
        int score = (int)(coefBonusMoney * coefBonusLife * (2 * interface_controller.totalMoney - interface_controller.spendMoney) * (3 - GameParametrs.DIFFICULT) + 0.5f);

        if (PrefManager.HasPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage))
        {
            if (score > PrefManager.GetIntPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage))
            {
                PrefManager.SetPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, score);
                PrefManager.SetPref(PrefManager.LevelStageLifes, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, interface_controller.life);
                PrefManager.SetPref(PrefManager.LevelStageDiff, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, GameParametrs.DIFFICULT);
            }
        }
        else
        {
            PrefManager.SetPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, score);
            PrefManager.SetPref(PrefManager.LevelStageLifes, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, interface_controller.life);
            PrefManager.SetPref(PrefManager.LevelStageDiff, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, GameParametrs.DIFFICULT);
        }

        //Anim
        StartCoroutine(AnimateText(scoreText, score));
        StartCoroutine(AnimateText(moneyText, earnMoney));

        scoreText.text = score.ToString();
        moneyText.text = earnMoney.ToString();
    }

    private void SaveProgressStage()
    {
        int count = 0;
        // Walks three levels below level_factory.towers and saves every third-level child whose
        // own active flag is set. Each one gets a consecutive index starting at 0, and the total
        // is stored for this stage.
        for (int i = 0; i < level_factory.towers.childCount; i++)
        {
            for (int j = 0; j < level_factory.towers.GetChild(i).childCount; j++)
            {
                for (int k = 0; k < level_factory.towers.GetChild(i).GetChild(j).childCount; k++)
                {
                    if (level_factory.towers.GetChild(i).GetChild(j).GetChild(k).gameObject.activeSelf)
                    {
                        level_factory.towers.GetChild(i).GetChild(j).GetChild(k).GetComponent<tower_controller>().SaveInStage(count);
                        count++;
                    }
                }
            }
        }

        PrefManager.SetPref(PrefManager.TowerNumAfterStage, PreLoadSceneController.idLevel, PreLoadSceneController.idStage, count);
    }

    //Animation
    private IEnumerator AnimateText(Text text, int score)
    {
        float currentValue = 0;

        while (currentValue != score)
        {
            // Each step adds score × dt / timeToAnimation, so the count reaches score in about
            // timeToAnimation seconds. The clamp makes the exact-equality loop test end, and a
            // score of 0 skips the loop.
            currentValue += ((Time.deltaTime / timeToAnimation) * score);
            if (currentValue > score) currentValue = score;
            text.text = ((int)currentValue).ToString();
            
            // Waits about one frame between steps.
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    private IEnumerator AnimateStars()
    {
        Image currentStars = null;

        if (!isArena)
        {
            // The image is picked by exact DIFFICULT value; arena wins always use the gold one.
            if (GameParametrs.DIFFICULT == -2) currentStars = championStars;
            if (GameParametrs.DIFFICULT == -1) currentStars = platinumStars;
            if (GameParametrs.DIFFICULT == 0) currentStars = goldStars;
            if (GameParametrs.DIFFICULT == 1) currentStars = silverStars;
            if (GameParametrs.DIFFICULT == 2) currentStars = bronzeStars;
        }
        else
            currentStars = goldStars;

        currentStars.gameObject.SetActive(true);

        // Fills to the share of life kept. For example, 15 of 20 fills to 0.75.
        float relation = (float)interface_controller.life / interface_controller.startLife;
        float currentValue = 0f;

        while (currentValue != relation)
        {
            currentValue += ((Time.deltaTime / timeToAnimation) * relation);
            if (currentValue > relation) currentValue = relation;
            currentStars.fillAmount = currentValue;

            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    private IEnumerator AnimateProgressBar(int levelUp, int levelNow, float relationUp, float relationNow)
    {
        // Total distance in bar widths. For example, going from level 3 at 0.8 to level 4 at 0.3
        // gives (0.3 − 0.8) + 1 = 0.5.
        float size = (relationUp - relationNow) + (levelUp - levelNow);

        SetXPtext(levelNow);

        progressBarImage.fillAmount = relationNow;
        float currentFill = progressBarImage.fillAmount;
        int numLevelAnimation = 0;
        int numLevelUp = levelUp - levelNow;

        while (numLevelAnimation != numLevelUp || progressBarImage.fillAmount != relationUp)
        {
            currentFill += ((Time.deltaTime / timeToAnimation) * size);
            // Past a full bar, the fill wraps by one and the shown level steps up.
            if (currentFill > 1.0f)
            {
                currentFill--;
                numLevelAnimation++;
                levelNow++;

                SetXPtext(levelNow);
            }
            // Once every level-up has been shown, the fill is clamped to the target, so the exact
            // comparison in the loop test is reached.
            if (numLevelAnimation == numLevelUp && currentFill > relationUp) currentFill = relationUp;

            progressBarImage.fillAmount = currentFill;

            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    //Bonus from Ad
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // A finished ad adds 10% of earnMoney, rounded, to both money tallies. For
                // example, 825 gives 83.
                PrefManager.SetPref(PrefManager.MagazineMoney, PrefManager.GetIntPref(PrefManager.MagazineMoney) + (int)(earnMoney * 0.1f + 0.5f));
                PrefManager.SetPref(PrefManager.TotalMoney, PrefManager.GetIntPref(PrefManager.TotalMoney) + (int)(earnMoney * 0.1f + 0.5f));
                GPSManager.ReportToEarnTable((int)(earnMoney * 0.1f + 0.5f));
                try
                {
                    SetBonusMoneyText();
                }
                catch
                {
                    // If updating the label throws, a flag is stored instead of letting the
                    // callback fail.
                    PrefManager.SetPref(PrefManager.IsAfterAdsCrash, 1);
                }
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

    public void PromoBonus()
    {
        // Once a finished ad has shown the bonus label, further presses do nothing.
        if (!bonusMoneyText.gameObject.activeSelf)
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            // The ad result arrives later through HandleShowResult.
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void SetBonusMoneyText()
    {
        bonusMoneyText.gameObject.SetActive(true);
        bonusMoneyText.text = " + " + (int)(earnMoney * 0.1f + 0.5f);
    }

    //Other 
    public void CallChooseMenu()
    {
        // Acts only while FadeController.isClose is set, restoring normal time before fading to
        // the choose scene.
        if(FadeController.isClose)
        {
            camera_controller.SetTimeScale(1.0f);
            StartCoroutine(fade.StartSwitch(SceneSwitcher.chooseSceneName));     
        }
    }

    private IEnumerator LoadChooseMenu()
    {
        if (FadeController.isClose)
        {
            camera_controller.SetTimeScale(1.0f);
            // Same as CallChooseMenu, but waits 4 scaled seconds first.
            yield return new WaitForSeconds(4);
            StartCoroutine(fade.StartSwitch(SceneSwitcher.chooseSceneName));
        }
    }
}
