/*
 * Each time this object starts, it shows the next advice image and text pair in turn, saves that
 * index in preferences, then destroys and unlists every advice image that stayed inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdviceManager : MonoBehaviour
{
    public List<GameObject> adviceImage;
    public List<GameObject> adviceText;

    // Use this for initialization
    private void Start()
    {
        if (PrefManager.HasPref(PrefManager.CurAdvice))
        {
            // Steps past the saved index. For example, a saved 2 with three images gives 3, which
            // wraps to 0.
            int pref = PrefManager.GetIntPref(PrefManager.CurAdvice) + 1;
            if (pref == adviceImage.Count)
                pref = 0;

            adviceImage[pref].SetActive(true);
            adviceText[pref].SetActive(true);
            PrefManager.SetPref(PrefManager.CurAdvice, pref);
        }
        else
        {
            PrefManager.SetPref(PrefManager.CurAdvice, 0);
            adviceImage[0].SetActive(true);
            adviceText[0].SetActive(true);
        }

        for (int i = 0; i < adviceImage.Count; i++)
        {
            if (!adviceImage[i].gameObject.activeSelf)
            {
                GameObject obj = adviceImage[i].gameObject;
                Destroy(obj);
                adviceImage.Remove(obj);
                // Removing the item shifts later items down one, so step back to recheck this
                // slot.
                i --;
            }
        }
    }
}
