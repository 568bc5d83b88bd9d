using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Highlights the experience star while it is enabled and shows the no-experience hint the first
/// time only.
/// </summary>
public class NeedXPcontroller : MonoBehaviour {

	//ссылка на анимпотор звезды
	public Animator xpAnimator;

    //обычный цвет компонента
    public Color normalColor;

    //активный цвет
    public Color activeColor;

    //текст компонента звезды
    public Text xpSpriteText;

    //при включении одного из компонентов
    void OnEnable()
    {
		//включаем анимацию
		xpAnimator.enabled = true;

		//ставим активный цвет тексту
		xpSpriteText.color = activeColor;

		//проверяем для подсказки
		if(!PrefManager.HasPref(PrefManager.IsShowAdviceNoXpMagazineScene))
		{
			//находим панель
			Transform pTransform = GameObject.Find("Canvas").transform.Find("Panel_Lesson");

			//если ссылка установлена
			if(pTransform != null)
			{
				//убираем подсказки
				for(int i = 0; i < pTransform.childCount; i++)
				{
					// All lesson hints are hidden so that only hint child 15 stays visible. The
					// panel must have at least 16 children.
					pTransform.GetChild(i).gameObject.SetActive(false);
				}

				//включаем подсказку возле опыта
				pTransform.GetChild(15).gameObject.SetActive(true);

				//активируем таймер
				fps_Controller.Activate(5.0f);

				//ставим флаг
				PrefManager.SetPref(PrefManager.IsShowAdviceNoXpMagazineScene, 1);
			}
		}
    }

	//при отключении одного из компонентов
	void OnDisable()
	{
		//выключаем анимацию
		xpAnimator.enabled = false;

		//ставим обычный цвет тексту
		xpSpriteText.color = normalColor;
	}

	//апдейт для таймера
	void Update()
    {
		// Called every frame while enabled, with 0.1, so it follows the 5 second value set in
		// OnEnable.
		fps_Controller.Activate(0.1f);
    }
}
