/*
 * Hides the share button once the share preference exists; EarnMoney stores that flag.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour
{
    void Start()
    {
        if (PrefManager.HasPref(PrefManager.IsShare))
        {
            gameObject.SetActive(false);
        }
    }

    public void EarnMoney()
    {
        PrefManager.SetPref(PrefManager.IsShare, 1);
    }
}
