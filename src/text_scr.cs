using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class text_scr : MonoBehaviour {

    public static LanguageManager lanMan;
	
	public  string name;
	void Start  ()
	{
        // The language is picked once per run, because the static manager is shared by every
        // label.
        if (lanMan == null)
        {            
            lanMan = LanguageManager.Instance;

            //Choose device language
            string deviceLang = lanMan.GetSystemLanguageEnglishName();

            //Check if device language is supported by LanguageManager
            //and change the language only if device language is supported 
            if (lanMan.IsLanguageSupportedEnglishName(deviceLang))
            {
                lanMan.ChangeLanguage(lanMan.GetSupportedSystemLanguageCode());            
            }
        }

		// The field holds the localization key, not the displayed text.
		GetComponent<Text>().text = lanMan.GetTextValue( name);
	}
}
