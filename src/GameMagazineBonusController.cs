/*
 * Empty MonoBehaviour whose `Start` and `Update` do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameMagazineBonusController : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
