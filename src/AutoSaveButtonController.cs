/*
 * Shows the button only while an autosave level id is stored. On click it fades to the preload
 * scene, and first lowers the GreatEqualizer pref when a stage is loaded and life is low.
 */
using UnityEngine;

public class AutoSaveButtonController : MonoBehaviour {

	public FadeController fade;
	public bool isRegres;

	void OnEnable()
	{
		if (!PrefManager.HasPref (PrefManager.AutoSaveIdLevel)) 
		{
			gameObject.SetActive (false);
			return;
		}
		else
		{
			gameObject.SetActive (true);
			return;
		}
	}

	private void GreatEqualizer()
	{
        float pow = PrefManager.GetFloatPref(PrefManager.GreatEqualizer);
        // Lowers by one and clamps at -6, so -6 stays -6 (it becomes -7, then -6).
        pow--;
        if (pow < -6)
		{
			pow = -6;
		}
        PrefManager.SetPref(PrefManager.GreatEqualizer, pow);
	}

	public void LoadAutoSave()
	{
		// Does nothing while a fade is still running.
		if (FadeController.isClose)
		{
            camera_controller.SetTimeScale(1f);

            // The threshold is three quarters of startLife; with startLife 20 the equalizer drops
            // only when life is below 15.
            if (PreLoadSceneController.idStage != -1 && interface_controller.life < 15f * (interface_controller.startLife / 20f))
                GreatEqualizer();

            StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
		}
	}
}
