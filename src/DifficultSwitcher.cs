/*
 * Chooses which of three difficulty objects is visible from the unlock prefs, with champion taking
 * priority over unreal. When neither pref exists, nothing is changed and the objects keep their
 * scene state. ActivateNewDiff repeats the same check so it can be run again after an unlock.
 */
using UnityEngine;

public class DifficultSwitcher : MonoBehaviour {

    public GameObject after;
    public GameObject undo;
    public GameObject champion;

    void Start()
    {
		if (PrefManager.HasPref (PrefManager.IsChampionUnlock)) {
						undo.SetActive (false);
						after.SetActive (false);
						champion.SetActive (true);
				} else if (PrefManager.HasPref (PrefManager.IsUnrealUnlock)) {
						undo.SetActive (false);
						after.SetActive (true);
						champion.SetActive (false);
				}
    }
    

    public void ActivateNewDiff()
    {
       
		if (PrefManager.HasPref (PrefManager.IsChampionUnlock)) {
			undo.SetActive (false);
			after.SetActive (false);
			champion.SetActive (true);
		} else if (PrefManager.HasPref (PrefManager.IsUnrealUnlock)) {
			undo.SetActive (false);
			after.SetActive (true);
			champion.SetActive (false);
		}
    }

}
