/*
 * Sets up the level-choice scene. Start seeds a zero enemy counter and shows a one-time lesson on
 * a fresh profile, and Update sends Escape to the main menu when nothing else is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterfaceChooseScene : MonoBehaviour {

    public GameObject chooseMenu;
    public FadeController fade;

    // Use this for initialization
    void Start () {
        GPSManager.NumVisits();
        if (!PrefManager.HasPref(PrefManager.NumEnemiseDestroy))
        {
            PrefManager.SetPref(PrefManager.NumEnemiseDestroy, 0);
        }
        if (!PrefManager.HasPref(PrefManager.IsShowAdviceDescChooseScene) && !PrefManager.HasPref(PrefManager.UnlockLevel))
        {
            // Runs only before any level is unlocked. Child 13 is shown after all children are
            // hidden, so the panel needs at least 14 children; the flag stops the lesson from
            // showing again.
            Transform lessonPanel = GameObject.Find("Canvas").transform.Find("Panel_Lesson");
            if(lessonPanel != null)
            {
                for (int i = 0; i < lessonPanel.childCount; i++)
                {
                    lessonPanel.GetChild(i).gameObject.SetActive(false);
                }
                lessonPanel.GetChild(13).gameObject.SetActive(true);
                fps_Controller.Activate(5);
            }
            PrefManager.SetPref(PrefManager.IsShowAdviceDescChooseScene, 1);
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape leaves the scene only when no rate panel, arena UI or level menu is shown and
            // FadeController.isClose is true.
            if (!PanelRateController.RATEOPEN && !ArenaUIController.ARENAUIOPEN && !chooseMenu.GetComponent<Animator>().GetBool("Show"))
            {
                if (FadeController.isClose)
                {
                    StartCoroutine(fade.StartSwitch(SceneSwitcher.mainMenuSceneName));
                }
            }
        }
    }
}
