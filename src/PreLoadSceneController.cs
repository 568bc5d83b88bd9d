/*
 * Loads the next gameplay scene behind a percentage readout. The Start coroutine shows 0%, waits
 * 0.3 s, and, once the UnlockLevel pref is above 0, may play a video ad and wait for its callback.
 * It then picks a scene from the static idLevel and idStage, which other code sets before this
 * scene opens, and loads it with activation held back. When loading is nearly done it lets the
 * scene switch. Statics such as isNeedShowPromo keep their values across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class PreLoadSceneController : MonoBehaviour
{
    public AsyncOperation gameScene;

    public static int idLevel;
    public static int idStage;

    public Text text;

    public FadeController fade;

    public static bool isNeedShowPromo = false;
    
    private bool isEndShowPromo = false;

    private IEnumerator Start()
    {
        text.text = string.Format("{0:N0}%", 0);
        yield return new WaitForSeconds(0.3f);

        if (PrefManager.GetIntPref(PrefManager.UnlockLevel) > 0)
        {
            if (isNeedShowPromo)
            {
                ShowPromo();
                while (!isEndShowPromo)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            // Flips the flag on each load that passes the UnlockLevel check, so the ad is tried on
            // every second such load: false skips it and becomes true, and the next load shows it
            // and sets false.
            if (isNeedShowPromo)
            {
                isNeedShowPromo = false;
            }
            else
            {
                isNeedShowPromo = true;
            }
        }

        // idLevel -1 picks an arena. Otherwise an idStage below 0 picks the bonus scene, e.g.
        // idLevel 3 loads "3_level" or "3_level_bonus".
        if (idLevel != -1)
        {
            if (idStage > -1)
            {
                gameScene = SceneManager.LoadSceneAsync(idLevel + "_level");
            }
            else
            {
                gameScene = SceneManager.LoadSceneAsync(idLevel + "_level_bonus");
            }
        }
        else
        {
            if (!PrefManager.HasPref(PrefManager.DaysPlay))
            {
                idStage = 0;
            }
            else
            {
                // Integer Random.Range excludes its upper bound, so this gives stage 1 or 2, and
                // the scene below is arena_level_0 or arena_level_1.
                idStage = 1 + Random.Range(0, 2);
            }
            gameScene = SceneManager.LoadSceneAsync("arena_level_" + Random.Range(0, 2));
        }

        gameScene.allowSceneActivation = false;

        // With activation held back, progress stops at 0.9, so this loop ends there; a progress of
        // 0.45 shows as 45%.
        while (gameScene.progress < 0.9f)
        {
            text.text = string.Format("{0:N0}%", gameScene.progress *100);
            yield return new WaitForEndOfFrame();
        }
        text.text = string.Format("{0:N0}%", 99);

        gameScene.allowSceneActivation = true;
    }

    private void ShowPromo()
    {
        isEndShowPromo = false;
        // If any condition fails, including the NoAD pref merely existing, the wait ends at once
        // so the loop in Start can finish.
        if (Advertisement.isSupported && Advertisement.isInitialized && Advertisement.IsReady("video") && !PrefManager.HasPref(PrefManager.NoAD))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("video", options);
        }
        else
        {
            isEndShowPromo = true;
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        // Every result, including a failure, ends the wait in Start.
        switch (result)
        {
            case ShowResult.Finished:
                isEndShowPromo = true;
                break;
            case ShowResult.Skipped:
                isEndShowPromo = true;
                break;
            case ShowResult.Failed:
                isEndShowPromo = true;
                break;
        }
    }
}
