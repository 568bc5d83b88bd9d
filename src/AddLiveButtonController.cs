/*
 * Offers a one-time rewarded video that grants three lives. Start samples ad readiness and whether
 * the offer pref already exists, then hides the button. CallButton later reveals the button only
 * when an ad was ready, the offer was not yet used, and no crash flag is set. It writes the pref
 * at once, so the offer counts as used until that key is deleted. ShowPromo plays the video only
 * while no menu or gun icon is open, and HandleShowResult pays the reward on a finished view.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AddLiveButtonController : MonoBehaviour {

    private bool isInitPromo;
    private bool isShowing;

    void Start()
    {
        // Readiness is checked only here. An ad that becomes ready later does not unlock the
        // button for this instance.
        if (Advertisement.IsReady())
        {
            isInitPromo = true;
        }
        else
        {
            isInitPromo = false;
        }
        // True when the offer pref exists, meaning the offer was already revealed in this saved
        // run.
        if (!PrefManager.HasPref(PrefManager.AutoSaveIsShowAddLife))
        {
            isShowing = false;
        }
        else {
            isShowing = true;
        }
        gameObject.SetActive(false);
    }

    public void CallButton()
    {
        if (isInitPromo && !isShowing && !PrefManager.HasPref(PrefManager.IsAfterAdsCrash))
        {
            gameObject.SetActive(true);
            // The pref is written on reveal, not on reward, so a skipped or failed video still
            // uses up the offer.
            PrefManager.SetPref(PrefManager.AutoSaveIsShowAddLife, 1);
        }
    }

    public void ShowPromo()
    {
        if (!game_menu_interface.isGameMenuActive && !WinGameMenu.IsShow && !LoseGameMenu.IsShow && !GameBonusMenuController.isGameBonusMenuActive && !GunIcoController2_0.isSomeIcoActive) { 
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
                    // Lives and earnLifeToBonus both rise by 3. NumWatchAD counts finished views.
                    interface_controller.life += 3;
                    interface_controller.setLife();
                    interface_controller.earnLifeToBonus += 3; 
                    isShowing = true;
                    PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                    gameObject.SetActive(false);
                }
                catch
                {
                    // Any exception in the reward steps sets the flag that CallButton checks, so
                    // the offer stays hidden while the flag exists.
                    PrefManager.SetPref(PrefManager.IsAfterAdsCrash, 1);
                    //Использовано для того, чтобы в случае вылета приложения, игрок не смог подсевить предыдущую точку входа и получить награду бесконечно, по этой своебразной лазейке
                }

                break;
            // Skipped and failed views give nothing and leave the button visible.
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }
}
