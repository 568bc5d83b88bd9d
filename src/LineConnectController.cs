/*
 * Switches a connector between two display objects, active and deActive. isActivated derives the
 * state from active's own activeSelf flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineConnectController : MonoBehaviour
{
    public GameObject active;
    public GameObject deActive;
    public TreeElement toTreeElement;

    public void Activated()
    {
        active.SetActive(true);
        deActive.SetActive(false);
    }

    public void DeActivated()
    {
        active.SetActive(false);
        deActive.SetActive(true);
    }

    public bool isActivated()
    {
        if (active.activeSelf)
        {
            return true;
        }

        return false;
    }
}
