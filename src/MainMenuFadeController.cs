using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Hides the fade image for one second, but only on the first start. The flag is cleared so this
/// happens only once per session.
/// </summary>
public class MainMenuFadeController : MonoBehaviour {

	//первый запуск
	public static bool ISFIRSTSTART = false;

	//ссылка на компонент
	public Image image;

	//проверка на первый заппуск
	void Start()
	{
		// Another script has to set the flag before Start runs. Otherwise the image stays as it
		// was placed in the scene.
		if(ISFIRSTSTART)
		{
			//убираем
			image.enabled = false;

			//ставим что уже не первый запуск
			ISFIRSTSTART = false;

			//активируем запуск
			StartCoroutine(ActivateFade());
		}
	}

	//корутина активации fade
	IEnumerator ActivateFade()
	{
		//ждём одну секунду
		yield return new WaitForSeconds(1.0f);

		//отображаем
		image.enabled = true;
	}
}
