/*
 * Main menu buttons: each panel button calls fps_Controller.Activate and sets its animator bool on
 * the parent, continue switches to the level choice scene once the fade is closed, and Escape
 * quits.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

public class main_menu_controller : MonoBehaviour {
    public FadeController fade;
    public GameObject reward;

    private void Start () {
        // Gives TotalMoney a starting value of 0 on first run without touching an existing
        // balance.
        if (!PrefManager.HasPref(PrefManager.TotalMoney)) {
            PrefManager.SetPref(PrefManager.TotalMoney, 0);
        }
	}

    public void continueGame(){
        if (FadeController.isClose) {
			StartCoroutine(fade.StartSwitch(SceneSwitcher.chooseSceneName));
        }
    }

    public void callSettingsMenu(){
        fps_Controller.Activate(1.667f);
        transform.parent.GetComponent<Animator>().SetBool("ShowSettings", true);
    }

    public void callCloudMenu() {
        fps_Controller.Activate(1.667f);
        transform.parent.GetComponent<Animator>().SetBool("ShowCloud", true);
    }

    public void callAuthorsMenu() {
        fps_Controller.Activate(1.667f);
        transform.parent.GetComponent<Animator>().SetBool("ShowAuthors", true);
    }

    public void ShowLeaderboardUI() {
        if (GPSManager.ISAUTHENTICATE) {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
    }

    public void ExitApp(){
        Application.Quit();
    }

    public void OtherGames(){
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

	void Update() {
		// Escape quits only when no settings, cloud or authors panel is flagged, reward is
		// assigned and hidden, and the fade is closed; a null reward blocks quitting.
		if(Input.GetKeyDown(KeyCode.Escape) && !transform.parent.GetComponent<Animator>().GetBool("ShowSettings") && !transform.parent.GetComponent<Animator>().GetBool("ShowCloud") && !transform.parent.GetComponent<Animator>().GetBool("ShowAuthors") && reward != null && !reward.activeSelf && FadeController.isClose) {
			ExitApp();
		}
	}
}
