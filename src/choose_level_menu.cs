/*
 * Runs the stage menu of the level-choice screen, a panel that opens and closes through its
 * Animator "Show" flag. It reads the level and stage picked by the level buttons from
 * PreLoadSceneController to offer a matching leaderboard and to show the load button only when the
 * autosave belongs to that pick. Play and load switch scenes through the fade controller. Back and
 * Escape close things in a fixed order, rate panel and arena UI before the menu itself, before
 * leaving for the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class choose_level_menu : MonoBehaviour
{
    public Camera cam;
    public Text nameLevel;
    /// <summary>
    /// Makes Update ignore one frame after Show, so the opening click does not count as a click
    /// outside the menu.
    /// </summary>
    private bool firstTouch = true;
    public FadeController fade;
    public PanelRateController ratePanel;
    public ArenaUIController arenaUI;
    public GameObject loadButton;

    private void Start()
    {
        // Resets the time scale on entry, so this screen runs at normal speed whatever scale was
        // set before.
        camera_controller.SetTimeScale(1);
        if (GPSManager.ISAUTHENTICATE)
        {
            // The rate prompt needs a signed-in player, no IsShowRate flag, an assigned panel and
            // a saved level index above 0.
            if (!PrefManager.HasPref(PrefManager.IsShowRate) && PrefManager.HasPref(PrefManager.UnlockLevel) && ratePanel != null && PrefManager.GetIntPref(PrefManager.UnlockLevel) > 0)
            {
                ratePanel.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Unlike PlayGame, this leaves the menu open and the autosave keys in place and goes straight
    /// to the preload scene.
    /// </summary>
    public void LoadAutoSave()
    {
        // Every scene switch and overlay close here waits for FadeController.isClose, so presses
        // while it is false do nothing.
        if (FadeController.isClose)
        {
            camera_controller.SetTimeScale(1);
            StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
        }
    }

    /// <summary>
    /// Hides the menu without touching firstTouch. ChooseLevelMainButton also calls it when a
    /// hidden level button is clicked.
    /// </summary>
    public void Close()
    {
        fps_Controller.Activate(1);
        GetComponent<Animator>().SetBool("Show", false);
    }
    public void BackButton()
    {
        // With no overlay open, back first hides the menu and only a second press leaves for the
        // main menu. With an overlay open, the rate panel is closed before the arena UI.
        if (!PanelRateController.RATEOPEN && !ArenaUIController.ARENAUIOPEN)
        {
            if (GetComponent<Animator>().GetBool("Show"))
            {
                GetComponent<Animator>().SetBool("Show", false);
            }
            else 
            {
                if (FadeController.isClose)
                {
                    StartCoroutine(fade.StartSwitch(SceneSwitcher.mainMenuSceneName));
                }
            }
        }
        else
        {
            if (PanelRateController.RATEOPEN)
            {
                if (FadeController.isClose)
                {
                    ratePanel.Close();
                }
            }
            else
            {
                if (ArenaUIController.ARENAUIOPEN)
                {
                    if (FadeController.isClose)
                    {
                        arenaUI.Close();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resetting firstTouch here protects the opening click from the outside-click check in Update.
    /// </summary>
    public void Show()
    {
        fps_Controller.Activate(1);
        GetComponent<Animator>().SetBool("Show", true);
        firstTouch = true;
    }
    public void ShowAchivements()
    {
        // Each platform call is guarded by GPSManager.ISAUTHENTICATE, so a signed-out player gets
        // no response.
        if (GPSManager.ISAUTHENTICATE)
        {
            Social.ShowAchievementsUI();
        }
    }
    public void ShowLeaderBoard()
    {
        if (GPSManager.ISAUTHENTICATE)
        {
            // Maps the stored level and stage to a leaderboard id. Levels 0 to 6 accept stage -1
            // for the bonus plus stages 0 and 1; levels 7 to 10 accept only stages 0 and 1. Any
            // other pair, such as level 3 stage 2 or level 8 stage -1, shows nothing.
            switch (PreLoadSceneController.idLevel)
            {
                case 0:
                    switch (PreLoadSceneController.idStage)
                    {
                        case -1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_0_BONUS");
                        break;
                        case 0:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_0_STAGE_0");
                        break;
                        case 1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_0_STAGE_1");
                        break;
                    }
                break;
                case 1:
                    switch (PreLoadSceneController.idStage)
                    {
                        case -1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_1_BONUS");
                        break;
                        case 0:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_1_STAGE_0");
                        break;
                        case 1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_1_STAGE_1");
                        break;
                    }
                break;
                case 2:
                    switch (PreLoadSceneController.idStage)
                    {
                        case -1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_2_BONUS");
                        break;
                        case 0:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_2_STAGE_0");
                        break;
                        case 1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_2_STAGE_1");
                        break;
                    }
                break;
                case 3:
                    switch (PreLoadSceneController.idStage)
                    {
                        case -1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_3_BONUS");
                        break;
                        case 0:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_3_STAGE_0");
                        break;
                        case 1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_3_STAGE_1");
                        break;
                    }
                break;
                case 4:
                    switch (PreLoadSceneController.idStage)
                    {
                        case -1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_4_BONUS");
                        break;
                        case 0:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_4_STAGE_0");
                        break;
                        case 1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_4_STAGE_1");
                        break;
                    }
                break;
                case 5:
                    switch (PreLoadSceneController.idStage)
                    {
                        case -1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_5_BONUS");
                        break;
                        case 0:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_5_STAGE_0");
                        break;
                        case 1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_5_STAGE_1");
                        break;
                    }
                break;
                case 6:
                    switch (PreLoadSceneController.idStage)
                    {
                        case -1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_6_BONUS");
                        break;
                        case 0:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_6_STAGE_0");
                        break;
                        case 1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_6_STAGE_1");
                        break;
                    }
                break;
                case 7:
                    switch (PreLoadSceneController.idStage)
                    {
                        case 0:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_7_STAGE_0");
                        break;
                        case 1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_7_STAGE_1");
                        break;
                    }
                break;
                case 8:
                    switch (PreLoadSceneController.idStage)
                    {
                        case 0:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_8_STAGE_0");
                        break;
                        case 1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_8_STAGE_1");
                        break;
                    }
                break;
                case 9:
                    switch (PreLoadSceneController.idStage)
                    {
                        case 0:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_9_STAGE_0");
                        break;
                        case 1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_9_STAGE_1");
                        break;
                    }
                break;
                case 10:
                    switch (PreLoadSceneController.idStage)
                    {
                        case 0:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_10_STAGE_0");
                        break;
                        case 1:
                            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_10_STAGE_1");
                        break;
                    }
                break;
            }
        }
    }
    private void Update()
    {
        // Checked every frame: with no autosave the load button hides. Otherwise it shows only
        // when the saved level and stage both equal the current pick, so a save at level 2 stage 1
        // shows it for that stage and hides it for level 2 stage 0.
        if (!PrefManager.HasPref(PrefManager.AutoSaveIdLevel))
        {
            loadButton.SetActive(false);
        }
        else
        {
            if (PrefManager.GetIntPref(PrefManager.AutoSaveIdLevel) == PreLoadSceneController.idLevel && PrefManager.GetIntPref(PrefManager.AutoSaveIdStage) == PreLoadSceneController.idStage)
            {
                loadButton.SetActive(true);
            }
            else
            {
                loadButton.SetActive(false);
            }
        }
        if (firstTouch)
        {
            firstTouch = false;
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A click on empty space closes the menu. Close runs even when the menu is already
                // hidden, calling Activate again.
                if (Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector2.zero).collider == null)
                {
                    Close();
                }
            }
        }
        // The three Escape checks run in this order within one frame. The menu closes only with no
        // overlay open, then an open rate panel or arena UI is closed, each only while
        // FadeController.isClose is true.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!PanelRateController.RATEOPEN && !ArenaUIController.ARENAUIOPEN && FadeController.isClose)
            {
                if (GetComponent<Animator>().GetBool("Show"))
                {
                    Close();
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PanelRateController.RATEOPEN && FadeController.isClose)
            {
                ratePanel.Close();
            }
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (ArenaUIController.ARENAUIOPEN && FadeController.isClose)
            {
                arenaUI.Close();
            }
        }
    }

    public void PlayGame()
    {
        if (FadeController.isClose)
        {
            Close();
            LoadGame();
        }
    }

    private void LoadGame()
    {
        // A player with any unlocked level always goes to the magazine scene. A fresh profile goes
        // there too until IsMagazineFirstLoadingComplite exists; after that the autosave is
        // dropped and the preload scene opens directly.
        if (PrefManager.HasPref(PrefManager.UnlockLevel))
        {
            StartCoroutine(fade.StartSwitch(SceneSwitcher.magazineSceneName));
        }
        else
        {
            if (PrefManager.HasPref(PrefManager.IsMagazineFirstLoadingComplite))
            {
                DeleteAutoSave();
                StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
            }
            else
            {
                StartCoroutine(fade.StartSwitch(SceneSwitcher.magazineSceneName));
            }
        }
    }

    private void DeleteAutoSave()
    {
        // Removing AutoSaveIdLevel alone is enough for Update to hide the load button, since that
        // is the only key it tests for presence.
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIdLevel);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveStageDifficult);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIsShowAddLife);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIsShowAddLifeLose);
    }
}
