// Stand-in for the localization package (SmartLocalization.LanguageManager): a small working
// replacement reading its own plain files from Resources:
//   languages/languages.txt   one supported language a line: code=English name (e.g. en=English)
//   languages/<code>.txt      one text a line: key=text ("\n" in a text is a line break; # starts a comment)
//   languages/<code>_<key>.prefab  prefabs by key, e.g. en_font.prefab: a GameObject holding a Text
// English ("en") is loaded first; the system language is Application.systemLanguage.
// ResetStandIn() drops the instance so the next Instance reads the files again.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        private const string Folder = "languages/";
        private const string DefaultCode = "en";

        private static LanguageManager instance;

        private readonly Dictionary<string, string> codeByEnglishName = new Dictionary<string, string>();
        private Dictionary<string, string> texts = new Dictionary<string, string>();
        private string code = DefaultCode;

        private LanguageManager()
        {
            Dictionary<string, string> languages = ReadPairs(Folder + "languages");
            if (languages != null)
            {
                foreach (KeyValuePair<string, string> pair in languages)
                {
                    codeByEnglishName[pair.Value] = pair.Key;
                }
            }
            ChangeLanguage(DefaultCode);
        }

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                }
                return instance;
            }
        }

        public string GetSystemLanguageEnglishName()
        {
            return Application.systemLanguage.ToString();
        }

        public bool IsLanguageSupportedEnglishName(string englishName)
        {
            return englishName != null && codeByEnglishName.ContainsKey(englishName);
        }

        /// <summary>The code of the system language, or "" when it is not supported.</summary>
        public string GetSupportedSystemLanguageCode()
        {
            string found;
            return codeByEnglishName.TryGetValue(GetSystemLanguageEnglishName(), out found) ? found : "";
        }

        /// <summary>Keeps the current language when there is no file for the code.</summary>
        public void ChangeLanguage(string languageCode)
        {
            Dictionary<string, string> loaded = string.IsNullOrEmpty(languageCode) ? null : ReadPairs(Folder + languageCode);
            if (loaded == null)
            {
                Debug.Log("[localization stand-in] no language file for \"" + languageCode + "\"; keeping \"" + code + "\"");
                return;
            }
            texts = loaded;
            code = languageCode;
        }

        /// <summary>The text for the key in the current language, or null when there is none.</summary>
        public string GetTextValue(string key)
        {
            string text;
            if (key != null && texts.TryGetValue(key, out text))
            {
                return text;
            }
            Debug.Log("[localization stand-in] no text for key \"" + key + "\" in \"" + code + "\"");
            return null;
        }

        /// <summary>The prefab for the key in the current language, else the English one, else null.</summary>
        public GameObject GetPrefab(string key)
        {
            GameObject prefab = Resources.Load(Folder + code + "_" + key) as GameObject;
            if (prefab == null && code != DefaultCode)
            {
                prefab = Resources.Load(Folder + DefaultCode + "_" + key) as GameObject;
            }
            return prefab;
        }

        public static void ResetStandIn()
        {
            instance = null;
        }

        private static Dictionary<string, string> ReadPairs(string path)
        {
            TextAsset asset = Resources.Load(path) as TextAsset;
            if (asset == null)
            {
                return null;
            }
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            foreach (string raw in asset.text.Split('\n'))
            {
                string line = raw.TrimEnd('\r').TrimStart('\uFEFF');
                int equals = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || equals <= 0)
                {
                    continue;
                }
                pairs[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Replace("\\n", "\n");
            }
            return pairs;
        }
    }
}
