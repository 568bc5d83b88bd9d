/*
 * Keeps this object active only until the IsShowAdviceDescMenuTowerGameScene pref is stored.
 * OnEnable hides it if the pref exists, and Update hides it once the pref appears.
 */
using UnityEngine;

public class LessonTowerUpdateController : MonoBehaviour
{
    void OnEnable()
    {
        if (!PrefManager.HasPref(PrefManager.IsShowAdviceDescMenuTowerGameScene))
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (PrefManager.HasPref(PrefManager.IsShowAdviceDescMenuTowerGameScene))
        {
            gameObject.SetActive(false);
        }
    }
}
