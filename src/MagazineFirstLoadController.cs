/*
 * Lets this object show on the first shop visit only. The first Start stores the pref, and later
 * Starts deactivate the object.
 */
using UnityEngine;

public class MagazineFirstLoadController : MonoBehaviour
{
    void Start()
    {
        if (PrefManager.HasPref(PrefManager.IsMagazineFirstLoadingComplite))
        {
            gameObject.SetActive(false);
        }
        else
        {
            PrefManager.SetPref(PrefManager.IsMagazineFirstLoadingComplite, 1);
        }
    }
}
