/*
 * Holds scene name strings and two static helpers. One helper loads a scene by name immediately.
 * The other is a coroutine that prefixes the number to the name and waits for an asynchronous
 * load.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement ;

public class SceneSwitcher : MonoBehaviour {

    public static string  startSceneName = "first_scene";
    public static string  mainMenuSceneName = "main_menu";
    public static string  chooseSceneName = "choose_level_menu";
    public static string  magazineSceneName = "magazine";
	public static string  preloadSceneName = "pre_load_game";
    public static string  levelSceneName = "_level";

	public static void LoadScene(string scene)
	{
        SceneManager.LoadScene(scene);
	}
	
    public static IEnumerator LoadScene(string scene, int arg)
    {
        // For example, scene "_level" with arg 3 loads "3_level". The method must be run through
        // StartCoroutine to have any effect.
        yield return SceneManager.LoadSceneAsync(arg.ToString() + scene);
    }
	
}
