using UnityEngine;

/// <summary>
/// Lesson panel kept only for Russian, the system language this check allows.
/// </summary>
public class PanelLessonLanguageSupport : MonoBehaviour {

	/// <summary>
	/// Checked only once in Start, so changing the language later has no effect.
	/// </summary>
	void Start () {
	
		//если язык системы не русский, то скрываем
		if(SystemLanguage.Russian != Application.systemLanguage)
		{
			// Any non-Russian system language hides the panel.
			gameObject.SetActive(false);
		}
	}
}
