// The start: does the engine's part for the first scene (first_scene). Scenes are engine data and
// are not in the repository, so this builds the objects LoadGame needs, as the scene holds them,
// then runs frames until the fade has switched to the main menu.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    static int Main()
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        string prefs = Path.Combine(Application.persistentDataPath, "prefs.txt");
        PlayerPrefs.UseFile(prefs);
        Console.WriteLine("prefs: " + prefs + (PrefManager.HasPref(PrefManager.GreatEqualizer) ? " (saved by an earlier run)" : " (new)"));
        EngineHost.ActiveScene = SceneSwitcher.startSceneName;

        GameObject fadeObject = new GameObject("Fade");
        Animator animator = fadeObject.AddComponent<Animator>();
        animator.AddClip("Close", 0.5f, "Ok");
        FadeController fade = fadeObject.AddComponent<FadeController>();
        Image imageFade = new GameObject("Image Fade").AddComponent<Image>();
        GameObject loader = new GameObject("LoadGame");
        LoadGame loadGame = loader.AddComponent<LoadGame>();
        loadGame.fade = fade;
        loadGame.imageFade = imageFade;
        loadGame.saver = loader.AddComponent<SaveOnlineController>();

        bool reached = EngineHost.RunUntil(() => EngineHost.ActiveScene == SceneSwitcher.mainMenuSceneName, 10f);
        Console.WriteLine("music on: " + GameParametrs.ISSOUND + ", effects on: " + GameParametrs.ISEFFECT);
        Console.WriteLine("first run flag for the main menu: " + MainMenuFadeController.ISFIRSTSTART);
        Console.WriteLine("scene reached: " + EngineHost.ActiveScene + " after " + EngineHost.FrameCount + " frames");
        return reached ? 0 : 1;
    }
}
