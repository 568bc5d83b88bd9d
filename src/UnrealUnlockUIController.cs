/*
 * Each time it is enabled, calls ActivateNewDiff on difficult's DifficultSwitcher; Disable hides
 * the panel.
 */
using UnityEngine;

public class UnrealUnlockUIController : MonoBehaviour {

    public GameObject difficult;

    private void OnEnable()
    {
        difficult.GetComponent<DifficultSwitcher>().ActivateNewDiff();
    }

    public void Disable ()
    {
        gameObject.SetActive(false);
    }
}
