/*
 * Handles the in-game control buttons: pausing and resuming through GameParametrs.ISPLAY, toggling
 * double time speed, starting the road lines and opening the game menu. Pause and menu respond
 * only once the tower advice pref or the unlock-level pref exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class game_interface : MonoBehaviour {
    public GameObject play;
    public GameObject stop;
    public GameObject acceleration_on;
    public GameObject acceleration_off;
    public GameObject game_menu;
    public GameObject road;
    public GameObject start;

    bool isShowAddMoneyBonus;

    IEnumerator Start () {
        isShowAddMoneyBonus = false;
        // Waits for the first frame to finish, then starts the lines automatically when no level
        // has been unlocked yet.
        yield return new WaitForEndOfFrame();
        if (!PrefManager.HasPref(PrefManager.UnlockLevel)) {
            startLines();
        }
    }

    public void pauseGame(){
        if (PrefManager.HasPref(PrefManager.IsShowAdviceDescMenuTowerGameScene) || PrefManager.HasPref(PrefManager.UnlockLevel)) {
            play.SetActive(true);
            stop.SetActive(false);
            GameParametrs.ISPLAY = false;
        }
    }

    public void playGame(){
        play.SetActive(false);
        stop.SetActive(true);
        GameParametrs.ISPLAY = true;
    }

    public void acselGame() {
        // The visible off-button decides the direction: while it shows, speed switches to 2;
        // otherwise it returns to 1.
        if (acceleration_off.activeSelf) {
            acceleration_on.SetActive(true);
            acceleration_off.SetActive(false);
            camera_controller.SetTimeScale(2);
        } else {
            acceleration_on.SetActive(false);
            acceleration_off.SetActive(true);
            camera_controller.SetTimeScale(1);
        }
    }

    public void startLines(){
        road.GetComponent<road_controller>().StartLine();

        // Only the first call in this scene instance looks up the AddMoneyNow panel by its
        // hierarchy path and closes it if it is open.
        if (!isShowAddMoneyBonus) {
            isShowAddMoneyBonus = true;
            Transform moneyBonus = GameObject.Find("Interface Camera").transform.Find("Canvas").Find("Panel_up").Find("AddMoneyNow");
            if (moneyBonus != null) {
                if (moneyBonus.gameObject.activeSelf) {
                    moneyBonus.GetComponent<AddMoneyBonusController>().Close();
                };
            }
        }
    }

    public void callMenu(){
        if (PrefManager.HasPref(PrefManager.IsShowAdviceDescMenuTowerGameScene) || PrefManager.HasPref(PrefManager.UnlockLevel)) {
            game_menu_interface.isGameMenuActive = true;
            game_menu.SetActive(true);
		}
	}
}
