/*
 * Keeps this game object alive across scene loads from its first frame.
 */
using UnityEngine;

public class AudioInterfaceController : MonoBehaviour
{
    private AsyncOperation chooseScene;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
