/*
 * Shows the tower-setup advice once. If the pref is unset, it pauses play, shows only the first
 * child of Panel_Lesson and stores the pref.
 */
using UnityEngine;

public class LessonTowerController : MonoBehaviour
{
    public void CallAdvice()
    {
        if (!PrefManager.HasPref(PrefManager.IsShowAdviceSetupTowerGameScene))
        {
            GameParametrs.ISPLAY = false;
            Transform adviceParentTransform = GameObject.Find("Canvas/Panel_up").transform.Find("Panel_Lesson");

            if (adviceParentTransform != null)
            {
                for (int i = 0; i < adviceParentTransform.childCount; i++)
                {
                    adviceParentTransform.GetChild(i).gameObject.SetActive(false);
                }

                adviceParentTransform.GetChild(0).gameObject.SetActive(true);
                // The pref is stored only after the panel is found, so a call without the panel
                // leaves it unset.
                PrefManager.SetPref(PrefManager.IsShowAdviceSetupTowerGameScene, 1);
            }
        }
    }
}
