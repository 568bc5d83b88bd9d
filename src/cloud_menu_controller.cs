/*
 * A cloud save menu. Escape closes it when the canvas animator's ShowCloud is set and the wait
 * indicator is hidden. Load and Save run only for an authenticated Social.localUser; each shows
 * the wait indicator and starts a coroutine that waits half a second. CloseWaitStart hides the
 * indicator after one second and deactivates it half a second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cloud_menu_controller : MonoBehaviour {
    public Animator canvas;
    public Animator wait;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
        // The check reads the canvas animator, while backToMainMenu clears the flag on the
        // parent's animator.
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            if(canvas.GetBool("ShowCloud") && !wait.gameObject.activeSelf)
            {
                backToMainMenu();
            }
        }
	}
    public void backToMainMenu()
    {
        transform.parent.GetComponent<Animator>().SetBool("ShowCloud", false);
    }
    public void Load()
    {
        if (Social.localUser.authenticated)
        {
            wait.gameObject.SetActive(true);
            wait.SetBool("Show", true);
            // The coroutines are started by name, so these strings must match the method names.
            StartCoroutine("StartLoad");
        }
    }
    public void Save()
    {
        if (Social.localUser.authenticated)
        {
            wait.gameObject.SetActive(true);
            wait.SetBool("Show", true);
            StartCoroutine("StartSave");
        }
    }
    IEnumerator StartSave()
    {
        yield return new WaitForSeconds(0.5f);
    }
    IEnumerator StartLoad()
    {
        yield return new WaitForSeconds(0.5f);
    }
    public void CloseWaitStart()
    {
        StartCoroutine("CloseWait");
    }
    IEnumerator CloseWait()
    {
        yield return new WaitForSeconds(1f);
        wait.SetBool("Show", false);
        // Gives the hide animation time to play before the object is switched off.
        yield return new WaitForSeconds(0.5f);
        wait.gameObject.SetActive(false);
    }


}
