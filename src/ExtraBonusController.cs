/*
 * Hides itself at start if no rewarded video is ready or an ad crash has been recorded. Click only
 * hides the plus label, and only if one is assigned.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class ExtraBonusController : MonoBehaviour {
    public Text plus;

    void Start() {
        if (!Advertisement.IsReady("rewardedVideo") || PrefManager.HasPref(PrefManager.IsAfterAdsCrash))
            gameObject.SetActive(false);
    }

    public void Click() {
        if(plus != null)
            plus.gameObject.SetActive(false);
    }
}
