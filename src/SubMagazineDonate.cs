/*
 * On enable, copies the localized label's text and font into the magazine title. It also hides the
 * no-ads and unlock buttons whose preferences are already stored.
 */
using CnControls;
using UnityEngine;
using UnityEngine.UI;

public class SubMagazineDonate : MonoBehaviour
{


    public Text magazineName;
    public Text myName;

    public GameObject noAdButton;
    public GameObject unrealButton;	

    private void OnEnable()
    {

		// Init runs before the copy below, so the text and font are read after it.
		myName.GetComponent<Localization>().Init();
        magazineName.text = myName.text;
        magazineName.font = myName.font;

        if (PrefManager.HasPref(PrefManager.NoAD))
        {
            noAdButton.SetActive(false);
        }
        if (PrefManager.HasPref(PrefManager.IsUnrealUnlock))
        {
            unrealButton.SetActive(false);
        }
    }
}
