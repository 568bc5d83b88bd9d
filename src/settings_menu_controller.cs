/*
 * Settings panel for music and effects: each toggle flips its GameParametrs flag, swaps the on and
 * off icons, and stores 1 or 0 in prefs for LoadGame to read at the next launch. For music, it
 * also enables or disables the AudioSource on the Sound Track object.
 */
using UnityEngine;
using UnityEngine.UI;

public class settings_menu_controller : MonoBehaviour {
    public Image sound;
    public Image effect;
    public Image sound_off;
    public Image effect_off;
    public Animator canvas;

    private void Start () {
        // Only the off state changes the icons, so the scene's on icons are what show when a flag
        // is true.
        if (!GameParametrs.ISSOUND) {
            sound.gameObject.SetActive(false);
            sound_off.gameObject.SetActive(true);
        } else {
            GameObject mainSoundSourceObject = GameObject.Find("Sound Track");
            if (mainSoundSourceObject != null) {
                mainSoundSourceObject.GetComponent<AudioSource>().enabled = true;
            }
        }
        if (!GameParametrs.ISEFFECT) {
            effect.gameObject.SetActive(false);
            effect_off.gameObject.SetActive(true);
        }
    }
    void Update() {
        // This panel reacts on key release while the main menu quits on key press, so the press
        // that closes the panel finds ShowSettings still set and does not quit.
        if (Input.GetKeyUp(KeyCode.Escape) && canvas.GetBool("ShowSettings")) {
            backToMainMenu();
        }
    }

    public void backToMainMenu(){
        fps_Controller.Activate(1.667f);
        transform.parent.GetComponent<Animator>().SetBool("ShowSettings", false);
    }

    public void muteMusic(){
        if (GameParametrs.ISSOUND) {
            sound.gameObject.SetActive(false);
            sound_off.gameObject.SetActive(true);
            GameParametrs.ISSOUND = false;

            PrefManager.SetPref(PrefManager.SoundMusic, 0);

            GameObject mainSoundSourceObject = GameObject.Find("Sound Track");
            if (mainSoundSourceObject != null) {
                mainSoundSourceObject.GetComponent<AudioSource>().enabled = false;
            }

            // The return stops the second check, which would see the just-flipped flag and switch
            // it back.
            return;
        }
        if (!GameParametrs.ISSOUND) {
            sound.gameObject.SetActive(true);
            sound_off.gameObject.SetActive(false);
            GameParametrs.ISSOUND = true;

            PrefManager.SetPref(PrefManager.SoundMusic, 1);

            GameObject mainSoundSourceObject = GameObject.Find("Sound Track");
            if (mainSoundSourceObject != null) {
                mainSoundSourceObject.GetComponent<AudioSource>().enabled = true;
            }

            return;
        }
    }

    public void muteEffect() {
        if (GameParametrs.ISEFFECT) {
            effect.gameObject.SetActive(false);
            effect_off.gameObject.SetActive(true);
            GameParametrs.ISEFFECT = false;

            PrefManager.SetPref(PrefManager.SoundEffect, 0);

            // As in muteMusic, returning here limits one call to a single flip.
            return;
        }
        if (!GameParametrs.ISEFFECT) {
            effect.gameObject.SetActive(true);
            effect_off.gameObject.SetActive(false);
            GameParametrs.ISEFFECT = true;

            PrefManager.SetPref(PrefManager.SoundEffect, 1);

            return;
        }
    }

    public void UnlockFPS() {
    }
}
