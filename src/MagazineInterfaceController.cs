/*
 * Runs the shop scene's entry and exit. On start it clears the saved mid-level autosave; on the
 * very first visit it shows a first-load canvas and immediately fades to the preload scene. A
 * one-time advice panel appears once a level has been unlocked. Escape and Back both fade to the
 * choose scene, but only while the fade reports it is closed.
 */
using UnityEngine;

public class MagazineInterfaceController : MonoBehaviour {

    public FadeController fade;
    public GameObject firstLoadCanvas;

	void Start () {
        DeleteAutoSave();
        if (PrefManager.HasPref(PrefManager.IsMagazineFirstLoadingComplite))
        {
            firstLoadCanvas.SetActive(false);
        }
        else
        {
            firstLoadCanvas.SetActive(true);
            PrefManager.SetPref(PrefManager.IsMagazineFirstLoadingComplite, 1);
            StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
        }


        // Shown at most once, because the flag is saved right after the panel is opened.
        if (!PrefManager.HasPref(PrefManager.IsShowAdviceDescMagazineScene) && PrefManager.HasPref(PrefManager.UnlockLevel))
        {
			Transform advice = GameObject.Find ("Canvas").transform.Find("Panel_Lesson");
			for (int i = 0; i < advice.childCount; ++i)
			{
				advice.GetChild(i).gameObject.SetActive(false);
			}
			// Hides every lesson child and shows only child 14, so Panel_Lesson needs at least 15
			// children.
			advice.GetChild(14).gameObject.SetActive(true);
            fps_Controller.Activate(5);
            PrefManager.SetPref(PrefManager.IsShowAdviceDescMagazineScene, 1);
        }

	}


    private void DeleteAutoSave()
    {
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIdLevel);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveStageDifficult);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIsShowAddLife);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIsShowAddLifeLose);
    }

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape) && FadeController.isClose) 
		{
			fps_Controller.Activate(0.5f);
			StartCoroutine(fade.StartSwitch (SceneSwitcher.chooseSceneName));
		}
	}

	public void Back()
	{
		if (FadeController.isClose) 
		{
			fps_Controller.Activate(0.5f);
			StartCoroutine(fade.StartSwitch (SceneSwitcher.chooseSceneName));		
		}
	}
}
