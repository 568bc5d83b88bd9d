/*
 * Each time the object is enabled, plays a clip from the container through the source when effects
 * are on, muting it unless timeScale is exactly 1; with effects off it only mutes.
 */
using UnityEngine;

public class AudioEffectManager : MonoBehaviour
{
    public AudioContainer container;
    public AudioSource source;

    private void OnEnable()
    {
        if (GameParametrs.ISEFFECT)
        {
            if(Time.timeScale == 1f)
            {
                source.mute = false;
            }
            else
            {
                source.mute = true;
            }
            
            source.clip = container.GetAudio();
            source.Play();
        }
        else
        {
            source.mute = true;
        }
    }
}
