/*
 * Runs a rating prompt panel that raises the static RATEOPEN flag while enabled, then clears it
 * and stores IsShowRate on disable. Rate, DisRate and Close all set the animator's "Close" bool.
 */
using UnityEngine;

public class PanelRateController : MonoBehaviour
{
    public  Animator animator;

    /// <summary>
    /// Static, so other code can read it without a reference to the panel.
    /// </summary>
    public static bool RATEOPEN;
    void OnEnable()
    {
        RATEOPEN= true;
    }
    void OnDisable()
    {
        RATEOPEN = false;
        // Stored here as well, so Close and Escape also record the preference once the panel is
        // disabled.
        PrefManager.SetPref(PrefManager.IsShowRate, 1);
    }

    public void DisableObject()
    {
        gameObject.SetActive(false);
    }

    public void Rate()
    {

        PrefManager.SetPref(PrefManager.IsShowRate, 1);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.MainActivity.tdNext");
        animator.SetBool("Close", true);
    }

    public void DisRate()
    {
        PrefManager.SetPref(PrefManager.IsShowRate, 1);
        animator.SetBool("Close", true);
    }

    public void Close()
    {
        fps_Controller.Activate(0.5f);
          animator.SetBool("Close", true);
    }
    private void Update()
    {
        // The Escape key takes the same path as the Close button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Close();
        }
    }
}
