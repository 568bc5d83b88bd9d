/*
 * Behaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class Level_Color_Controller : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
