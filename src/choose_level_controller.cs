/*
 * Starts an asynchronous load of the scene named after the level, for example "3_level" for 3, and
 * records the level number in PreLoadSceneController.idLevel.
 */
using System.Collections;
using UnityEngine;

public class choose_level_controller : MonoBehaviour {
	
	public void chooseLevel(int idLevel){
        StartCoroutine(loadLevel(idLevel));
    }

    private IEnumerator loadLevel(int idLevel){
        AsyncOperation async = Application.LoadLevelAsync(idLevel + "_level");
        PreLoadSceneController.idLevel = idLevel;
        yield return async;
    }
}
