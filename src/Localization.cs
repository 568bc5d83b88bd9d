using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class Localization : MonoBehaviour {

    public static LanguageManager lanMan;
	
	public  string name;

	private bool init = false;

	void Start  ()
	{
		// The init flag lets Start and Init both run safely; whichever runs first fills the label,
		// the other does nothing.
		if (!init)
        {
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
	        // Each language supplies its own font through a "font" prefab, so the font is switched
	        // before the text is set.
	        GetComponent<Text>().font = lanMan.GetPrefab("font").GetComponent<Text>().font;
			GetComponent<Text>().text = lanMan.GetTextValue( name);
			init = true;
	     } 
	}

	/// <summary>
	/// Same as Start, for labels that must be filled before Start runs.
	/// </summary>
	public void Init()
	{
		if (!init)
        {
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
	        GetComponent<Text>().font = lanMan.GetPrefab("font").GetComponent<Text>().font;
			GetComponent<Text>().text = lanMan.GetTextValue( name);
			init = true;
	     } 
	}
}
