/*
 * Offers a rewarded video that, once watched to the end, adds half of the level's starting money
 * to the current money. Start hides the panel unless the stage already has a saved score, an ad is
 * ready, the game is on wave 1, and the stage's saved difficulty equals the current difficulty
 * setting. ShowPromo plays the video only while no game, win, lose or bonus menu and no gun icon
 * is open. Close only sets the animator's Close flag; Off is what actually hides the object.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AddMoneyBonusController : MonoBehaviour
{

    void Start()
    {
        // All four conditions must hold for the panel to stay visible; any single failing check
        // deactivates it.
        if (!PrefManager.HasPref(PrefManager.LevelStageScore, PreLoadSceneController.idLevel, PreLoadSceneController.idStage) ||
            !Advertisement.IsReady() ||
            interface_controller.wave != 1 ||
            PrefManager.GetIntPref(PrefManager.LevelStageDiff, PreLoadSceneController.idLevel, PreLoadSceneController.idStage) != PrefManager.GetIntPref(PrefManager.Difficult))
        {
            gameObject.SetActive(false);
        }
    }

    public void Close()
    {
        GetComponent<Animator>().SetBool("Close", true);
    }

    public void Off()
    {
        gameObject.SetActive(false);
    }

    public void ShowPromo()
    {
        if (!game_menu_interface.isGameMenuActive && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.isGameBonusMenuActive && !GunIcoController2_0.isSomeIcoActive)
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                try
                {
                    // Example: startMoney 300 and money 120 give setMoney(270), and
                    // earnMoneyToBonus grows by 150.
                    interface_controller.setMoney(interface_controller.startMoney / 2 + interface_controller.money);
                    interface_controller.earnMoneyToBonus += (interface_controller.startMoney / 2);
                    gameObject.SetActive(false);
                }
                catch
                {
                    // An exception here stores the IsAfterAdsCrash flag, which
                    // ExtraBonusController.Start checks to hide itself.
                    PrefManager.SetPref(PrefManager.IsAfterAdsCrash, 1);
                }
                break;
            // Skipped or failed videos grant nothing and leave the panel shown.
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;

        }
    }
}
