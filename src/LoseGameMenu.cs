/*
 * Runs the defeat screen. Enabling it freezes game time and disables the in-game control buttons.
 * When isArena is false it chooses between a rewarded-ad offer panel and a plain panel; when true
 * it counts arena losses and picks exit or restart. A finished rewarded video adds five lives and
 * deactivates the menu, and OnDisable then restores the buttons and a time scale of 1 or 2. The
 * scene-switching handlers act only while FadeController.isClose is true.
 */
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.UI;

public class LoseGameMenu : MonoBehaviour {

    public Button gameMenu;
    public Button play;
    public Button stop;
    public Button acsel_on;
    public Button acsel_off;
    public Button start;

    public FadeController fade;

    /// <summary>
    /// Static, so other scripts can check it without a reference; true while this menu is enabled,
    /// false after OnDisable.
    /// </summary>
    public static bool IsShow;

    public GameObject promoGameObject, noPromoGameObject;
    /// <summary>
    /// Set only by a finished rewarded video, and kept per instance, so this menu does not offer
    /// the ad again once it has paid out.
    /// </summary>
    bool isPromoShow = false;

    public bool isArena;
    public Text daysText;
    public GameObject exitButton, restartButton;

     void OnEnable () {

        //turn off menu
        camera_controller.SetTimeScale(0);
        GameParametrs.ISPLAY = false;
        gameMenu.enabled = false;
        play.enabled = false;
        stop.enabled = false;
        acsel_on.enabled = false;
        acsel_off.enabled = false;
        start.enabled = false;

        IsShow = true;
        if (!isArena)
        {
            if (Advertisement.IsReady())
            {
                // The offer needs an ad ready, no reward taken on this instance, no saved flag
                // saying the lose-screen life was already given, and no recorded crash in the
                // reward handler.
                if (!isPromoShow && !PrefManager.HasPref(PrefManager.AutoSaveIsShowAddLifeLose)  && !PrefManager.HasPref(PrefManager.IsAfterAdsCrash))
                {
                    promoGameObject.SetActive(true);
                    noPromoGameObject.SetActive(false);
                }
                else
                {
                    promoGameObject.SetActive(false);
                    noPromoGameObject.SetActive(true);
                }
            }
            else
            {
                promoGameObject.SetActive(false);
                noPromoGameObject.SetActive(true);
            }

            // When idStage is -1 the stored equalizer value is left unchanged.
            if (PreLoadSceneController.idStage != -1)
            {
                GreatEqualizer();
            }
        }
        else
        {
            // The counter is raised before the check below, so the first loss reads 1 and offers
            // restart; a second reads 2, resets DaysPlay to 0 and leaves only exit.
            PrefManager.SetPref(PrefManager.IsArenaLoseToday, PrefManager.GetIntPref(PrefManager.IsArenaLoseToday) + 1);
            if (PrefManager.HasPref(PrefManager.DaysPlay))
            {
                // The count is shown before DaysPlay is reset, so on the second loss the screen
                // still shows the earlier number.
                daysText.text = PrefManager.GetIntPref(PrefManager.DaysPlay).ToString(); 
            }
            else
            {
                daysText.text = 0.ToString();
            }

            if (PrefManager.GetIntPref(PrefManager.IsArenaLoseToday) > 1)
            {
                PrefManager.SetPref(PrefManager.DaysPlay, 0);
                exitButton.SetActive(true);
                restartButton.SetActive(false);
            }
            else
            {
                exitButton.SetActive(false);
                restartButton.SetActive(true);
            }
        }
    }


    /// <summary>
    /// Lowers the stored value by a step per difficulty, with a floor: easy 1 down to -5, normal 2
    /// down to -8, hard 3 down to -10. For example, on normal a stored -7 becomes -9 and is clamped
    /// to -8. Any other DIFFICULT value leaves the number as it was but still writes it back.
    /// </summary>
    void GreatEqualizer()
    {
        float greatOfEqualz = PrefManager.GetFloatPref(PrefManager.GreatEqualizer);
        //seted level of an equalizer
        if (GameParametrs.DIFFICULT == 0)//easy
        {
            greatOfEqualz -= 1.0f;
            if (greatOfEqualz < -5f)
            {
                greatOfEqualz = -5f;
            }
        }
        if (GameParametrs.DIFFICULT == 1)//normal
        {
            greatOfEqualz -= 2.0f;
            if (greatOfEqualz < -8f)
            {
                greatOfEqualz = -8f;
            }
        }
        if (GameParametrs.DIFFICULT == 2)//hard
        {
            greatOfEqualz -= 3.0f;
            if (greatOfEqualz < -10f)
            {
                greatOfEqualz = -10f;
            }
        }
        PrefManager.SetPref(PrefManager.GreatEqualizer, greatOfEqualz);
    }

    public void ArenaExit()
    {
        if (FadeController.isClose)
        {
            camera_controller.SetTimeScale(1);
            StartCoroutine(fade.StartSwitch(SceneSwitcher.chooseSceneName));
        }
    }

    public void ArenaRestart()
    {
        if (FadeController.isClose)
        {
            camera_controller.SetTimeScale(1);
            if (PrefManager.HasPref(PrefManager.UnlockLevel))
            {
                StartCoroutine(fade.StartSwitch(SceneSwitcher.magazineSceneName));
            }
            else
            {
                StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
            }
        }
    }
    /// <summary>
    /// Time scale follows the speed toggle: 2 when acsel_on is the visible button, otherwise 1.
    /// </summary>
    void OnDisable()
    {
        //turn on menu
        gameMenu.enabled = true;
        play.enabled = true;
        stop.enabled = true;
        acsel_on.enabled = true;
        acsel_off.enabled = true;
        start.enabled = true;

        // Resets the play/stop toggle so that play is the one showing.
        stop.gameObject.SetActive(false);
        play.gameObject.SetActive(true);
        IsShow = false;

        if (acsel_on.gameObject.activeSelf)
        {
            camera_controller.SetTimeScale(2);
        }
        else
        {
            camera_controller.SetTimeScale(1);
        }
    }

    public void GetSecondLive()
    {
        ShowOptions so = new ShowOptions();
        // Only ShowResult.Finished changes anything; skipped and failed views leave the menu open.
        so.resultCallback = HandleShowResult;

        Advertisement.Show("rewardedVideo", so);
    }

    public void Restart()
    {
        if (FadeController.isClose)
        {
            camera_controller.SetTimeScale(1);
            // With UnlockLevel set, the autosave is kept. Otherwise its keys are removed first, so
            // interface_controller.Start finds no AutoSaveIdLevel and zeroes its bonus counters.
            if (PrefManager.HasPref(PrefManager.UnlockLevel))
            {
                StartCoroutine(fade.StartSwitch(SceneSwitcher.magazineSceneName));
            }
            else
            {
                DeleteAutoSave();
                StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
            }
         }
    }

    void DeleteAutoSave()
    {
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIdLevel);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveStageDifficult);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIsShowAddLife);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIsShowAddLifeLose);
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // If any step throws, IsAfterAdsCrash is saved, and OnEnable then shows the plain
                // panel on later losses.
                try
                {
                    interface_controller.life += 5;
                    interface_controller.setLife();
                    interface_controller.earnLifeToBonus += 5;

                    isPromoShow = true;
                    PrefManager.SetPref(PrefManager.AutoSaveIsShowAddLifeLose, 1);

                    // Deactivating runs OnDisable, which re-enables the controls and restarts time
                    // with the extra lives in place.
                    gameObject.SetActive(false);
                }
                catch
                {
                    PrefManager.SetPref(PrefManager.IsAfterAdsCrash, 1);
                }
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

}
