/*
 * Shows internetGameObject when Advertisement.IsReady() is true and the IsAfterAdsCrash pref is
 * absent; otherwise it shows noInternetGameObject. The check runs once, at Start.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class InternetConnectController : MonoBehaviour
{
    public GameObject internetGameObject;
    public GameObject noInternetGameObject;


    void Start()
    {
        if (Advertisement.IsReady() && !PrefManager.HasPref(PrefManager.IsAfterAdsCrash))
        {
            internetGameObject.SetActive(true);
            noInternetGameObject.SetActive(false);
        }
        else
        {
            internetGameObject.SetActive(false);
            noInternetGameObject.SetActive(true);
        }
    }
}
