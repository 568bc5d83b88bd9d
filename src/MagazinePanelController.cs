using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows exactly one shop panel from the list and hides all the others.
/// </summary>
public class MagazinePanelController : MonoBehaviour {

	//лист магазинов отображаемых на меню
	public List<GameObject> magazines;

	//дклок магазина в левом меню
	public void Switch(GameObject magazine)
	{
		// A panel that is not in the list leaves every listed panel hidden.
		for(int i = 0; i < magazines.Count; i++)
		{
			// Panels are compared by object reference.
			if(magazine != magazines[i])
			{
				//убираем магазин
				magazines[i].SetActive(false);
			}else
			{
				//показываем окно
				magazines[i].SetActive(true);
			}
		}
	}

    //активация окна в игровой сцене
    public void EnableBonusGameMagazine(GameObject magazine)
    {
    	//если окно сейчас не отображается
    	if(!WinGameMenu.IsShow && !LoseGameMenu.IsShow && !game_menu_interface.isGameMenuActive)
    	{
			//если подсказки уже были скрыты, или уже пройдена первая подсказка
	        if(PrefManager.HasPref(PrefManager.IsShowAdviceDescMenuTowerGameScene) || PrefManager.HasPref(PrefManager.UnlockLevel))
	        {
				//перебираем магазины
				for(int i = 0; i < magazines.Count; i++)
				{
					// This only happens when no win, lose or game menu is open and the hint has
					// been seen or a level has been unlocked. Otherwise the call does nothing.
					if(magazine != magazines[i])
					{
						//убираем магазин
						magazines[i].SetActive(false);
					}else
					{
						//показываем окно
						magazines[i].SetActive(true);
					}
				}
	        }
    	}
    }


}
