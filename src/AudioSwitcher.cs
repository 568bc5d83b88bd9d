/*
 * Exposes an inspector flag for menu sound, false by default.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioSwitcher : MonoBehaviour
{
    public bool isMenuSound = false;

    void Start ()
    {
        
    }

  
}
