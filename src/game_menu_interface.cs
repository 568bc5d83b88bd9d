/*
 * Runs the in-game pause menu. OnEnable disables the HUD buttons, raises the static
 * isGameMenuActive that other scripts check, marks muted sound buttons, stops time and hides the
 * game interface. OnDisable reverses this and restores time scale 2 or 1 depending on whether
 * acsOn is showing. Restart and exit may lower a stored balance value through GreatEqualizer and
 * then switch scenes through the fade. The mute toggles flip GameParametrs flags and persist them.
 * Rewarded-video promos grant lives or money a limited number of times.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Audio;

public class game_menu_interface : MonoBehaviour {

    /// <summary>
    /// Other scripts read this to ignore taps and withhold ads while the menu is open.
    /// </summary>
    public static bool isGameMenuActive = false;

    public Button pause, play, acsOn, acsOff;
    public Button settings, start;
    //НАСТРОЙКИ
    //звуки
    public Image sound, effect;
    //текстуры выбранных/поумолчанию отключенных кнопок
    public Sprite chooseButtonImage, baseButtonImage;
    //глобальная переменная звука
    public AudioMixer audio;

    public FadeController fade;

    public Animator gameInterface;
    void OnEnable()
    {
        pause.enabled = false;
        play.enabled = false;
        acsOn.enabled = false;
        acsOff.enabled = false;
        settings.enabled = false;
        start.enabled = false;
        isGameMenuActive = true;

        // Optional child, shown when present.
        Transform au = transform.Find("Autosave");
        if (au != null) {
            au.gameObject.SetActive(true);
        }

        //Настройки
        //звук
        if (!GameParametrs.ISSOUND)
        {
            sound.sprite = chooseButtonImage;//ставим кнопку, как выбранную
        }
        //эффекты
        if (!GameParametrs.ISEFFECT)
        {
            effect.sprite = chooseButtonImage;
        }
        // Time scale 0 also makes button_gun_script ignore taps.
        camera_controller.SetTimeScale(0);
        gameInterface.SetBool("show", false);
    }
    void OnDisable()
    {
        pause.enabled = true;
        play.enabled = true;
        acsOn.enabled = true;
        acsOff.enabled = true;
        settings.enabled = true;
        start.enabled = true;
        isGameMenuActive = false;
        // Restores a time scale of 2 when the acsOn button is showing, and 1 otherwise.
        if (acsOn.gameObject.activeSelf)
        {
            camera_controller.SetTimeScale(2f);
        }
        else {
            camera_controller.SetTimeScale(1f);
        }
        gameInterface.SetBool("show", true);
    }
    private void GreatEqualizer()//Вывод баланса волн
    {
        // Each call lowers the stored value by a step tied to difficulty, down to a floor.
        // Difficulty 0 steps by 0.5 with floor -5, 1 steps by 1 with floor -8, and 2 steps by 1.5
        // with floor -10. Example: -4.8 at difficulty 0 becomes -5.3, which is clamped to -5. Any
        // other difficulty writes the value back unchanged.
        float glE = PrefManager.GetFloatPref(PrefManager.GreatEqualizer);
        if (GameParametrs.DIFFICULT == 0)
        {
            glE -= 0.5f;
            if (glE < -5f)
            {
                glE = -5f;
            }
        }
        if (GameParametrs.DIFFICULT == 1)
        {
            glE -= 1f;
            if (glE < -8f)
            {
                glE = -8f;
            }
        }
        if (GameParametrs.DIFFICULT == 2)
        {
            glE -=  1.5f;
            if (glE < -10f)
            {
                glE = -10f;
            }
        }
        PrefManager.SetPref(PrefManager.GreatEqualizer, glE);
    }

    public void resumeGame()
    {
        // Disabling runs OnDisable, which restores time scale; the lines below set it again by the
        // same rule.
        gameObject.SetActive(false);
        if (acsOn.gameObject.activeSelf)
        {
            camera_controller.SetTimeScale(2f);
        }
        else
        {
            camera_controller.SetTimeScale(1f);
        }
    }

    public void restartGame()
    {
        if (FadeController.isClose)
        {
            // Reset from the menu's 0 before the scene switch starts.
            camera_controller.SetTimeScale(1f);
            // An idStage of -1 skips the balance change.
            if (PreLoadSceneController.idStage != -1)
            {
                GreatEqualizer();
            }
            // With the UnlockLevel pref, restart goes to the magazine scene. Otherwise the
            // autosave keys are deleted first and the preload scene loads.
            if (PrefManager.HasPref(PrefManager.UnlockLevel))
            {
                StartCoroutine(fade.StartSwitch(SceneSwitcher.magazineSceneName));
            }
            else
            {
                //ВАЖНО!!!!!!!!!!!!! При рестарте из уровней обнулить сохранялки
                DeleteAutoSave();
                StartCoroutine(fade.StartSwitch(SceneSwitcher.preloadSceneName));
            }
        }
    }
    void DeleteAutoSave() {
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIdLevel);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveStageDifficult);
        // Removing this key lets AddLiveButtonController offer its extra lives again in the next
        // run.
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIsShowAddLife);
        PlayerPrefs.DeleteKey(PrefManager.AutoSaveIsShowAddLifeLose);
    }
    public void exitGame()
    {
        if (FadeController.isClose)
        {
            camera_controller.SetTimeScale(1f);
            // On exit the balance drops only when lives are below 15*(startLife/20). Example:
            // startLife 20 gives a threshold of 15, so leaving with 14 lowers it and leaving with
            // 15 does not.
            if (PreLoadSceneController.idStage != -1 && interface_controller.life < 15 * (interface_controller.startLife / 20f))
            {
                GreatEqualizer();
            }
            StartCoroutine(fade.StartSwitch(SceneSwitcher.chooseSceneName));
        }
    }

    //НАСТРОЙКИ
    //*************
    public void muteMusic()
    {
        //выключаем музыку
        if (GameParametrs.ISSOUND)
        {
            sound.sprite = chooseButtonImage;//ставим кнопку, как выбранную
            GameParametrs.ISSOUND = false;
            PrefManager.SetPref(PrefManager.SoundMusic, 0);//Сохраняем состояние - звук отключен
            // Each toggle returns after its branch, so the second check cannot flip the state
            // straight back.
            GameObject.Find("Sound Track").GetComponent<AudioSource>().enabled = false;

            return;
        }
        //включаем музыку
        if (!GameParametrs.ISSOUND)
        {
            sound.sprite = baseButtonImage;//ставим кнопку как невыбранную
            GameParametrs.ISSOUND = true;
            PrefManager.SetPref(PrefManager.SoundMusic, 1);
            GameObject.Find("Sound Track").GetComponent<AudioSource>().enabled = true;
            return;
        }
    }
    public void muteEffect()
    {
        //выключаем эффекты
        if (GameParametrs.ISEFFECT)
        {
            effect.sprite = chooseButtonImage;//ставим кнопку, как выбранную
            GameParametrs.ISEFFECT = false;
            // Only the flag and pref change; no audio source is touched for effects here.
            PrefManager.SetPref(PrefManager.SoundEffect, 0);//Сохраняем состояние - эффекты отключены
            return;
        }
        //включаем эффекты
        if (!GameParametrs.ISEFFECT)
        {
            effect.sprite = baseButtonImage;//ставим кнопку как невыбранную
            GameParametrs.ISEFFECT = true;
            PrefManager.SetPref(PrefManager.SoundEffect, 1);//Сохраняем состояние - эффекты включены
            return;
        }
    }
    /// <summary>
    /// Remaining uses of each promo. The matching button hides when a count reaches 0 after a
    /// finished view.
    /// </summary>
    public int numMoneyPromo;
    public int numLivesPromo;
    public GameObject promoMoney;
    public GameObject promoLives;
    private int typePromo;
    /// <summary>
    /// type picks the reward, 0 for lives and 1 for money. It is kept in a field for the result
    /// callback. No menu checks are made here.
    /// </summary>
    public void PromoForBonus(int type)
    {
        ShowOptions options = new ShowOptions();
        typePromo = type;
        options.resultCallback = HandleShowResult;
        Advertisement.Show("rewardedVideo", options);
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Rewards come only on Finished; typePromo values other than 0 and 1 give nothing.
                switch (typePromo)
                {
                    case 0:
                        //Дать жизни
                        interface_controller.life += 2;
                        interface_controller.setLife();
                        interface_controller.earnLifeToBonus += 2;
                        numLivesPromo--;
                        if (numLivesPromo==0)
                        {
                            promoLives.SetActive(false);
                        }
                        PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                        break;
                    case 1:
                        //Дать деньги
                        interface_controller.setMoney(50 + interface_controller.money);
                        interface_controller.earnMoneyToBonus += 50;
                        numMoneyPromo--;
                        if (numMoneyPromo==0)
                        {
                            promoMoney.SetActive(false);
                        }
                        PrefManager.SetPref(PrefManager.NumWatchAD, PrefManager.GetIntPref(PrefManager.NumWatchAD) + 1);
                        break;
                }

                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }
}
