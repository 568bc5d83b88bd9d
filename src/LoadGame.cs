/*
 * Runs once at startup as a coroutine: it applies the saved audio flags and device settings,
 * resets or repairs a few stored prefs, waits one second, then hides the fade image and hands
 * control to the fade controller to switch to the main menu scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;

public class LoadGame : MonoBehaviour {
    public FadeController fade;
    public SaveOnlineController saver;
    public Image imageFade;

    IEnumerator Start () {
        LoadAudioParam();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Input.gyro.enabled = false;
        QualitySettings.vSyncCount = 0;
        QualitySettings.antiAliasing = 0;

        // Runs on every launch, so the donate strings always start as the ERROR marker that
        // SubMagazineXMLLoader checks at index 4 to choose its coroutine load path.
        InitStinngItemsDonate();
        RenewXp();

        GreatEqualizer();
        MainMenuFadeController.ISFIRSTSTART = true;

        yield return new WaitForSeconds(1);
        imageFade.enabled = false;
        StartCoroutine(fade.StartSwitch(SceneSwitcher.mainMenuSceneName));
        LessonInstallController.ISLESSONSHOWNOW = false;
    }

    const string ERROR = "ERROR";
    // Обозначаем все строки у доната как ERROR
    private void InitStinngItemsDonate() {
        for (int i = 0; i < 7; i++) {
            PrefManager.SetPref(PrefManager.stringItemDonate, i, ERROR);
        }
    }

    private void GreatEqualizer() {
        if (!PrefManager.HasPref(PrefManager.GreatEqualizer)) {
            PrefManager.SetPref(PrefManager.GreatEqualizer, 0f);
        }
    }

    //проверка золотых очков
    private void RenewXp() {
        if (PrefManager.HasPref(PrefManager.MagazineExpirience)) {
            int level = PrefManager.GetIntPref(PrefManager.MagazineExpirienceLevel);
            float xp = PrefManager.GetFloatPref(PrefManager.MagazineExpirience);

            // Stored xp above the cap for the stored level is pulled back to the middle of that
            // level; e.g. level 2 with xp 350 exceeds 300 and becomes 250. Nothing happens when no
            // xp is stored.
            if (xp > 100 * (level + 1)) {
                xp = 100 * level + 50;
                PrefManager.SetPref(PrefManager.MagazineExpirience, xp);
            }
        }
    }

    //загрузка Sound и Music
    private void LoadAudioParam() {
        // A flag is only overwritten when its pref exists, so a first launch keeps the
        // GameParametrs default; a stored 0 means off and any other value on, matching the 0/1
        // that settings_menu_controller writes.
        if (PrefManager.HasPref(PrefManager.SoundMusic)) {
            bool isSound = true;
            if (PrefManager.GetIntPref(PrefManager.SoundMusic) == 0) {
                isSound = false;
            }
            GameParametrs.ISSOUND = isSound;
        }

        if (PrefManager.HasPref(PrefManager.SoundEffect)) {
            bool isEffect = true;
            if (PrefManager.GetIntPref(PrefManager.SoundEffect) == 0) {
                isEffect = false;
            }
            GameParametrs.ISEFFECT = isEffect;
        }
    }
}
