/*
 * Returns a clip picked at random from a list set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class AudioContainer : MonoBehaviour
{
    public List<AudioClip> audio;

    public AudioClip GetAudio()
    {
        // The integer overload of Range never returns its upper bound, so every index stays valid;
        // an empty list throws.
        return audio[Random.Range(0, audio.Count)];
    }

}
