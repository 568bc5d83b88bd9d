/*
 * On Start, initializes Unity Ads with AD_ID unless ads are unsupported or an IsAfterAdsCrash pref
 * exists, and seeds NumWatchAD to zero if it is absent.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AD_Controller : MonoBehaviour
{
    public string AD_ID;
    static int TYPE; 

    void Start()
    {
        if (Advertisement.isSupported && !PrefManager.HasPref(PrefManager.IsAfterAdsCrash))
        {
            Advertisement.Initialize(AD_ID);
        }
        if (!PrefManager.HasPref(PrefManager.NumWatchAD))
        {
            PrefManager.SetPref(PrefManager.NumWatchAD, 0);
        }
    }
}
