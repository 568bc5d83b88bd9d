/*
 * Runs a scene's fade in and out and its soundtrack. Start raises the frame rate for the fade,
 * marks the fade as finished, and can start the "Sound Track" object playing the first clip from
 * this object's AudioContainer. StartSwitch clears isClose, plays the close animation and mutes
 * the soundtrack, then waits frame by frame until Ok sets isClose before loading the scene.
 * isClose is static, so it is shared by every FadeController, and AutoSaveButtonController checks
 * it before starting a switch.
 */
using UnityEngine;
using System.Collections;

public class FadeController : MonoBehaviour 
{
    /// <summary>
    /// Passed to fps_Controller.SetSaveFps; a value of 0 or below turns off its idle low-frame-rate
    /// mode.
    /// </summary>
    public int saveFps = -1;
    Animator fade;
    Animator audioAnimator;
    public static bool isClose;
    public bool playMusic;
    public float timeAnimate;

    void Start() 
    {
        fps_Controller.SetSaveFps(saveFps);
        fps_Controller.Activate(timeAnimate);
        fade = GetComponent<Animator>();
        isClose =true;
        if (playMusic)
        {
            GameObject o = GameObject.Find("Sound Track");
            if (o != null)
            {
                audioAnimator = o.GetComponent<Animator>();
                audioAnimator.SetBool("Play", true);
				// The clip is changed and restarted only when it differs, so a track already
				// playing that clip is not restarted.
				if (o.GetComponent<AudioSource> ().clip != GetComponent<AudioContainer> ().audio [0]) {
					o.GetComponent<AudioSource> ().clip = GetComponent<AudioContainer> ().audio [0];
					o.GetComponent<AudioSource> ().Play ();
				}
            }
        }
    }

    public void Ok()
    {
        isClose = true;
    }

    public IEnumerator StartSwitch(string scene)
    {
        fps_Controller.Activate(timeAnimate);
        isClose = false;
        fade.SetBool("Close", true);
        if (audioAnimator != null)
            audioAnimator.SetBool("Play", false);
        // If Ok is never called, this coroutine waits forever and the scene never loads.
        while(!isClose)
        {
            yield return new WaitForEndOfFrame();
        }
        SceneSwitcher.LoadScene(scene);
    }

    /// <summary>
    /// Same sequence as the overload above, but passes arg on to SceneSwitcher.LoadScene.
    /// </summary>
    public IEnumerator StartSwitch(string scene,int arg)
    {
        fps_Controller.Activate(timeAnimate);
        isClose = false;
        fade.SetBool("Close", true);
        if (audioAnimator != null)
            audioAnimator.SetBool("Play", false);
        while (!isClose)
        {
            yield return new WaitForEndOfFrame();
        }
        SceneSwitcher.LoadScene(scene, arg);
    }

    public void Close()
    {
        if (audioAnimator != null)
            audioAnimator.SetBool("Play", false);
    }
}
